/*
 * Deactivates the waiting panel on request, and the message method does nothing.
 */
using UnityEngine;

public class mWaitingPanelManager : MonoBehaviour
{
    public void hidePanel()
    {
        this.gameObject.SetActive(false);
    }

    public void showWaitingForOtherSelectionMessage()
    {
    }
}
