/*
 * Runs a login dialog as a coroutine: createAccount shows the dialog, hides the listed objects and
 * polls until loginResult leaves WAITING, then reverses both. The buttons put the dialog into a
 * loading state, and skipLogin ends the wait at once. The two result callbacks either end it with
 * SUCCESS, or restore the controls and show an error toast with a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoginDialogController : MonoBehaviour {

	[SerializeField] private GameObject[] hideObjects;

	[SerializeField] private InputField emailField;
	[SerializeField] private InputField passwordField;
	[SerializeField] private GameObject facebookButton;
	[SerializeField] private GameObject facebookLoading;
	[SerializeField] private Button loginButton;
	[SerializeField] private GameObject loginLoading;


	/// <summary>
	/// Shared between the buttons, the callbacks and createAccount, and only a value other than
	/// WAITING ends that loop.
	/// </summary>
	private AccountManager.LoginResult loginResult;




	public IEnumerator createAccount(){
		gameObject.SetActive (true);

		foreach (GameObject hideObject in hideObjects) {
			hideObject.SetActive (false);
		}

		loginResult = AccountManager.LoginResult.WAITING;

		// Polls every 0.2 real seconds, so the wait also runs while the game is paused.
		while (loginResult == AccountManager.LoginResult.WAITING) {
			yield return new WaitForSecondsRealtime (0.2f);
		}

		gameObject.SetActive (false);
		foreach (GameObject hideObject in hideObjects) {
			hideObject.SetActive (true);
		}
	}

	public void loginWithFacebook(){
		facebookButton.SetActive (false);
		facebookLoading.SetActive (true);
		disableLogin ();
	}

	private void enableLogin(){
		facebookButton.SetActive (true);
		facebookLoading.SetActive (false);
		facebookButton.GetComponent<Button> ().interactable = true;

		loginButton.interactable = true;
		loginLoading.SetActive (false);

		emailField.gameObject.SetActive (true);
		passwordField.gameObject.SetActive (true);
	}

	private void disableLogin(){
		loginButton.interactable = false;
		facebookButton.GetComponent<Button> ().interactable = false;
	}
		

	public void loginWithEmail(){
		// Only checks that "@" and "." appear somewhere, so for example "a.b@c" passes.
		if (!emailField.text.Contains ("@") || !emailField.text.Contains (".")) {
			showInvalidEmailError ();
			return;
		}
		// Passwords under six characters are refused before any control changes.
		if (passwordField.text.Length < 6) {
			showShortPasswordError ();
			return;
		}

		emailField.gameObject.SetActive (false);
		passwordField.gameObject.SetActive (false);

		loginLoading.SetActive (true);
		disableLogin ();
	}

	public void skipLogin(){
		loginResult = AccountManager.LoginResult.SKIPPED;
	}

	private void showShortPasswordError(){
		ToastMessageManager.showMessage ("Too short password");
		Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR,0.2f);
	}

	private void showWrongPasswordError(){
		ToastMessageManager.showMessage ("Wrong password or email");
		Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR,0.2f);
	}	

	private void showInvalidEmailError(){
		ToastMessageManager.showMessage ("Invalid email");
		Singleton<mSfxManager>.Instance.playClip (mSfxClip.ERROR,0.15f);
	}

	/// <summary>
	/// A failure returns the controls to their starting state instead of ending the dialog.
	/// </summary>
	private void facebookLoginCallback(AccountManager.LoginResult result){
		if (result == AccountManager.LoginResult.SUCCESS) {
			loginResult = result;
		} else {
			enableLogin ();
		}
	}

	private void passwordLoginCallback(AccountManager.LoginResult result){
		if (result == AccountManager.LoginResult.SUCCESS) {
			loginResult = result;
		} else {
			enableLogin ();

			// Other failure codes restore the controls without a message.
			switch (result) {
			case AccountManager.LoginResult.INVALID_PARAMETERS:
				showInvalidEmailError ();
				break;
			case AccountManager.LoginResult.WRONG_PASSWORD:
				showWrongPasswordError ();
				break;
			}
		}
	}
}
