/*
 * Nickname entry panel. initialise stores a callback and shows the panel. setNickname sends names
 * of two or more characters to the account service and shows a loading state. The result either
 * re-enables input with an error sound, or calls the callback and plays the exit animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class mNicknamePanelController : MonoBehaviour {

	[SerializeField] InputField nicknameInput;
	[SerializeField] GameObject loadingPanel;
	[SerializeField] Button setButton;

	private System.Action onNicknameSet;

	public enum NicknameSettingResult
	{
		SUCCESS,
		TAKEN,
		NO_CONNECTION
	}


	public void initialise(System.Action onNicknameSet){
		this.onNicknameSet = onNicknameSet;
		gameObject.SetActive (true);
	}

	public void setNickname()
	{
		if (nicknameInput.text.Length < 2) {
			Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR, 1f);
			return;
		}
		// Disabled first, so the button cannot be pressed again while the request is pending.
		setEnabled (false);
		Singleton<PlayfabManager> .Instance.setNickame (nicknameInput.text, nicknameSettingResult);
	}

	private void nicknameSettingResult(NicknameSettingResult result)
	{
		// NO_CONNECTION re-enables the input so the user can retry.
		switch (result) {
		case NicknameSettingResult.NO_CONNECTION:
			Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR, 1f);
			setEnabled (true);
			break;
		case NicknameSettingResult.TAKEN:
			Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR, 1f);
			ToastMessageManager.showMessage ("Nickname is already in use by another player");
			setEnabled (true);
			break;
		case NicknameSettingResult.SUCCESS:
			// The controls stay disabled after success.
			onNicknameSet ();
			GetComponent<Animator>().SetBool("out",true);
			break;
		}
	}

	private void setEnabled(bool enabled)
	{
		// The button and the input follow enabled, and the loading panel does the opposite.
		setButton.interactable = enabled;
		loadingPanel.SetActive (!enabled);
		nicknameInput.gameObject.SetActive (enabled);
	}

}
