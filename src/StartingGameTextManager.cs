/*
 * Counts down from waitTime by frame time and shows the truncated value, e.g. 5 minus 0.3 shows 4;
 * it keeps counting below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartingGameTextManager : MonoBehaviour {
    public Text startingText;
    public int waitTime;
    private float currentWait;
    private void Awake() {
        currentWait = waitTime;
        setText();
    }
    void Update () {
        currentWait -= Time.deltaTime;
        setText();
    }

    void setText()
    {
        startingText.text = "Starting game in\n" + (int)currentWait;
    }
}
