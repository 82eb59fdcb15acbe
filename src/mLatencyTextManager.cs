/*
 * Shows the connection latency in a text and refreshes it about every 1.1 seconds through Invoker.
 */
using UnityEngine;
using UnityEngine.UI;

public class mLatencyTextManager : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        text = GetComponent<Text>();
        UpdateText();
    }

    private void UpdateText()
    {
        if (ConnectionController.getInstance().isInRoom())
        {
            text.text = "" + ConnectionController.getInstance().getLatency();
        }

        // The method reschedules itself whether or not a room is joined, so the text starts
        // updating as soon as one is.
        Invoker.InvokeDelayed(UpdateText, 1.1f);
    }
}
