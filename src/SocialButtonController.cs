/*
 * Button for the Google Play Games link state. Start draws the label and sprite and also serves as
 * the redraw after a link attempt. A click logs out if connected, otherwise it starts account
 * linking.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButtonController : MonoBehaviour
{
    [SerializeField] private Text text = null;
    [SerializeField] private Sprite connectedImage = null;
    [SerializeField] private Sprite disconnectedImage = null;
    
    private void Start()
    {
        text.text = isLoggedIn() ? "Connected" : "disconnected";
        GetComponent<Image>().sprite = isLoggedIn() ? connectedImage : disconnectedImage;
    }
    
    public void clicked()
    {
        if (isLoggedIn())
        {
            logout();
            text.text = "disconnected";
            GetComponent<Image>().sprite = disconnectedImage;
        }
        else
        {
            // linkFinished ignores the result and simply redraws from the current login state.
            Singleton<AccountManager>.Instance.linkSocial(new System.Action<AccountManager.AccountLinkResult>(linkFinished));
        }
    }

    private void linkFinished(AccountManager.AccountLinkResult result)
    {
        Start();
    }

    private void logout()
    {
        Singleton<GPGSManager>.Instance.logout();
    }

    private bool isLoggedIn()
    {
        return Singleton<GPGSManager>.Instance.isLoggedIn();
    }
}
