/*
 * Counts down twenty seconds on a UI text and, if nothing stops it first, asks the unit selection
 * manager to pick a unit automatically. Enabling the object restarts the countdown, and HideTimer
 * stops it and deactivates the object. Awake stores the most recent instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoBuyTimer : MonoBehaviour
{
    private const float TIME_TO_BUY = 20;

    public static AutoBuyTimer Instance;
    [SerializeField]
    private Text text;

    [SerializeField]
    private mUnitSelectionManager selection;

    private float remainingTime;

    private bool timerON;

    // Use this for initialization
    void Awake()
    {
        Instance = this;        
        remainingTime = TIME_TO_BUY;
    }

    private void OnEnable()
    {
        StartTimer();
        
    }

    public void StartTimer()
    {
        remainingTime = TIME_TO_BUY;

        timerON = true;
    }

    //when we select the unit, we can hide the timer
    public void HideTimer()
    {
        StopTimer();

        gameObject.SetActive(false);
    }

    public void StopTimer()
    {
        timerON = false;
    }

    public void OnTimerFinished()
    {
        Debug.Log("Timer Finished");

        text.text = "0:00";

        StopTimer();

        selection.AutoSelect();
    }

    // Update is called once per frame
    void Update()
    {
        if (!timerON)
            return;

        // The text shows the value truncated before this frame's decrement, so 19.6 seconds left
        // displays as 0:19.
        SetText((int)remainingTime);

        // Unscaled time keeps the countdown independent of Time.timeScale.
        remainingTime -= Time.unscaledDeltaTime;

        // OnTimerFinished calls StopTimer, so AutoSelect fires once for each start.
        if(remainingTime < 0)
        {
            OnTimerFinished();
        }

    }

    private void SetText(int seconds)
    {
        int minutes = seconds / 60;

        seconds = seconds % 60;

        string secondssStr = string.Empty + seconds;

        // Pads to two digits, so 7 seconds becomes "07" and shows as 0:07.
        while(secondssStr.Length < 2)
        {
            secondssStr = "0" + secondssStr;
        }

        text.text = minutes + ":" + secondssStr;
    }
}
