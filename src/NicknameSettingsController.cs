/*
 * Shows the player's nickname and lets them change it through the on-screen keyboard. Start
 * doubles as a refresh method: it is subscribed to the login event while the object is enabled and
 * removed when it is disabled. updateName opens the keyboard, and a coroutine waits for input,
 * then sends the trimmed name to the server and reports the outcome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NicknameSettingsController : MonoBehaviour
{
    [SerializeField] private Text nickname = null;
    private void Start()
    {
        // Re-enabled on every refresh, because a logged-out pass disables the button and a later
        // login must undo that.
        GetComponent<Button>().interactable = true;
        if (!Singleton<AccountManager>.Instance.isUserLoggedIn())
        {
            nickname.text = "Not logged in";
            GetComponent<Button>().interactable = false;
        }
        else if (!Singleton<PlayfabManager>.Instance.hasNickname())
        {
            // A logged-in user without a nickname sees dashes.
            nickname.text = "---";
        }
        else
        {
            nickname.text = Singleton<PlayfabManager>.Instance.getNickname();
        }
    }

    private void OnEnable()
    {
        Singleton<PlayfabManager>.Instance.onLoggedIn += Start;
    }

    private void OnDisable()
    {
        Singleton<PlayfabManager>.Instance.onLoggedIn -= Start;
    }

    public void updateName()
    {
        // The keyboard opens pre-filled with the current nickname, or empty if none is set.
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(Singleton<PlayfabManager>.Instance.hasNickname() ? Singleton<PlayfabManager>.Instance.getNickname() : string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, "Nickname");
        StartCoroutine(procesForKeyboardInput(keyboard));
    }

    private IEnumerator procesForKeyboardInput(TouchScreenKeyboard keyboard)
    {
        // Polls once per frame until the keyboard is finished or cancelled.
        while (!keyboard.done && !keyboard.wasCanceled)
        {
            yield return null;
        }
        if (!keyboard.wasCanceled)
        {
            // Names are trimmed and then cut to 18 characters, so a 25-character entry keeps its
            // first 18. A blank entry is still sent, as an empty string.
            string text = keyboard.text.Trim();
            if (text.Length > 18)
            {
                text = text.Substring(0, 18);
            }
            Singleton<PlayfabManager>.Instance.setNickame(text, this.nicknameUpdateCallback);
        }
        yield break;
    }
    
    private void nicknameUpdateCallback(mNicknamePanelController.NicknameSettingResult result)
    {
        switch (result)
        {
            case mNicknamePanelController.NicknameSettingResult.SUCCESS:
                ToastMessageManager.showMessage("Nickname changed", null, 0f);
                // Reads the nickname back from the manager instead of using the typed text.
                nickname.text = Singleton<PlayfabManager>.Instance.getNickname();
                break;
            case mNicknamePanelController.NicknameSettingResult.TAKEN:
                Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.2f);
                ToastMessageManager.showMessage("Already used", null, 0f);
                break;
            case mNicknamePanelController.NicknameSettingResult.NO_CONNECTION:
                Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.2f);
                ToastMessageManager.showMessage("Could not connect", null, 0f);
                break;
        }
    }
}
