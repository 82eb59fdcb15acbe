/*
 * Shows the end-of-training dialog with a message picked by outcome and role. The host is treated
 * as the attacker of the enemy base and the other player as its defender. The text is set before
 * the object is activated.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingCompletedDialogController : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public void show(bool won)
    {
        // The four branches cover every won/host pair, so one message is always set.
        if (won && ConnectionController.getInstance().isHost())
        {
            text.text = "you have succesfully destroyed enemy base.";
        }
        else if (won && !ConnectionController.getInstance().isHost())
        {
            text.text = "you have succesfully defended your base.";
        }
        else if (!won && ConnectionController.getInstance().isHost())
        {
            text.text = "you have failed to destroy enemy base.";
        }
        else if (!won && !ConnectionController.getInstance().isHost())
        {
            text.text = "you have failed to defend your base.";
        }
        this.gameObject.SetActive(true);
    }
}
