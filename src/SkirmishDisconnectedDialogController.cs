/*
 * Opens the disconnection dialog, replacing its text with a lost-connection message only for
 * casual matches; its exit button returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkirmishDisconnectedDialogController : MonoBehaviour
{

    [SerializeField] private Text text;

    public void show(bool casual)
    {
        gameObject.SetActive(true);
        if (casual)
        {
            text.text = "Lost connection to the other player";
        }
    }

    public void exit()
    {
        mUiManager.mInstance.exitToMenu();
    }

}
