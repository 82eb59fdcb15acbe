/*
 * Animates a UI Text counting from one integer to another over a duration. It uses unscaled time,
 * so the count keeps going when timeScale is zero; each incrementText call restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberTextIncrementer : MonoBehaviour
{
    private bool running;

    private int from;
    private int to;
    private float duration;
    private float currentDuration;

    private Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }
	
	void Update ()
	{
	    currentDuration += Time.unscaledDeltaTime;
	    if (running)
	    {
	        if (currentDuration > duration)
	        {
	            running = false;
	            text.text = string.Empty + to;
	        }
	        else
	        {
	            // The cast truncates, so counting 0 to 10 over 2 s shows 5 at 1.0 s and 7 at 1.5
	            // s.
	            text.text = string.Empty + (int)Mathf.Lerp(from, to, currentDuration/duration);
	        }
	    }
	}

    public void incrementText(int from, int to, float duration)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        this.currentDuration = 0;
        this.running = true;
    }
}
