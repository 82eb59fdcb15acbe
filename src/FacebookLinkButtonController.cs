/*
 * Button for linking or unlinking a Facebook account, with its label and sprite showing the login
 * state. Start draws that state and is called again after a successful link to redraw it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookLinkButtonController : MonoBehaviour
{
    [SerializeField] private bool hideOnConnected;
    [SerializeField] private Text text = null;
    [SerializeField] private Sprite connectedImage = null;
    [SerializeField] private Sprite disconnectedImage = null;

    private void Start()
    {
        // With hideOnConnected set, a logged-in user never sees the button.
        if (Singleton<FacebookManager>.Instance.isLoggedIn() && hideOnConnected)
        {
            gameObject.SetActive(false);
        }
        // The label and sprite are updated only when a text field is assigned.
        if (text != null)
        {
            text.text = Singleton<FacebookManager>.Instance.isLoggedIn() ? "Connected" : "disconnected";
            GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.isLoggedIn() ? connectedImage : disconnectedImage;
        }
    }

    public void linkAccount()
    {
        if (!Singleton<FacebookManager>.Instance.isLoggedIn())
        {
            Singleton<AccountManager>.Instance.linkFacebookAccount(this.linkCallback);
        }
        else
        {
            // Logging out resets the sprite even when no label is set.
            Singleton<FacebookManager>.Instance.logOut();
            if (text != null)
            {
                text.text = "disconnected";
            }
            GetComponent<Image>().sprite = disconnectedImage;
        }
    }

    private void linkCallback(AccountManager.FacebookLinkResult result)
    {
        // Only success and no-connection produce feedback; any other result is ignored.
        switch (result)
        {
            case AccountManager.FacebookLinkResult.SUCCES:
                ToastMessageManager.showMessage("Facebook account connected", null, 0f);
                // Runs Start again to redraw the connected state, which can also hide the button
                // if hideOnConnected is set.
                Start();
                break;
            case AccountManager.FacebookLinkResult.NO_CONNECTION:
                Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.2f);
                ToastMessageManager.showMessage("Could not connect", null, 0f);
                break;
        }
    }
}
