/*
 * Drives the main menu scene. On load it resets the static back event, initialises audio and
 * rewards, and wires the two play buttons. One frame later it announces the menu and replays any
 * capsule opening recorded as crashed. The play buttons make both soldiers aim and change scene
 * after a short real-time delay, the back action toggles the exit panel, and the ban screen locks
 * the back button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class MainMenuNavigator : SceneNavigator {

	[SerializeField] private GameObject exitPanel;
	[SerializeField] private Animator blueSoldierAnimator;
	[SerializeField] private Animator redSoldierAnimator;
	[SerializeField] private Button pveButton;
	[SerializeField] private Button pvpButton;
	[SerializeField] private GameObject userBan;

	public static MainMenuNavigator instance = null;
	public static bool animating = false;
	public static bool banned = false;

	public static event Action<string> pressedBack;

	protected override void Awake(){
		base.Awake ();
		instance = this;
		animating = false;

		// The static event outlives the scene, so assigning it here drops handlers left by earlier
		// menu instances before the two current ones are added.
		pressedBack = delegate(string obj) {
		};
		pressedBack += exit;
		pressedBack += backPressed;

		// banned is static, so it is checked again every time the menu loads.
		if (banned) {
			showUserBan ();
		}
	}

	protected override void Start()
	{
		base.Start();
		Singleton<mAudioManager> .Instance.init ();
		Singleton<PlayerRewardingManager> .Instance.checkForRewards();

		topBar.showExitButton ();
		topBar.showSocialButton ();

		pveButton.onClick.AddListener (GoToMissions);
		pvpButton.onClick.AddListener (GoPlayMulti);

		StartCoroutine(lateStart());
	}

	private IEnumerator lateStart(){
		// Waits one frame before announcing the menu and restoring the capsule.
		yield return null;
		Singleton<GlobalCallbacksManager> .Instance.mainMenuOpened(pveButton.gameObject,pvpButton.gameObject);
		LoadCrashProtection ();
	}

	private void LoadCrashProtection(){
		Debug.Log ("Loading crash protection");
		// -1 is the default when nothing was stored and means no capsule is pending.
		int capsuleId = new PersistedValue (PersistedKey.OPENING_CAPSULE_CRASHED, -1).getValue ();
		if (capsuleId == -1) {
			Debug.Log ("No capsule needs to be restored.");
			return;
		}
		Debug.LogWarning ("Restoring capsule id: " + capsuleId);
		string data = new PersistedProString ("ctijaj8l").getValue ();
		if (string.IsNullOrEmpty (data)) {
			Debug.LogError ("Incorrect data.");
			return;
		}
		Debug.LogWarning ("Trying to deserialize: " + data);
		List<CapsuleFinalDrop> drops = NewtonJSON.GetObjectFromJSON<List<CapsuleFinalDrop>> (data);
		Singleton<ContainersManager> .Instance.openContainerRestored (capsuleId, drops);
	}

	public void GoToMissions()
	{	StartCoroutine (goToPlayScene (1));
		Singleton<GlobalCallbacksManager>.Instance.scenarioEnter ();
	}
	public void GoPlayMulti()
	{	StartCoroutine(goToPlayScene(5));
		Singleton<GlobalCallbacksManager>.Instance.multiplayerEnter ();
	}

	private IEnumerator goToPlayScene(int sceneId){
		blueSoldierAnimator.SetBool ("aim", true);
		redSoldierAnimator.SetBool ("aim", true);
		// A real-time wait lets the aim animation show whatever the time scale is.
		yield return new WaitForSecondsRealtime (0.25f);
		Singleton<SceneTransitionManager>.Instance.goToScene (sceneId, null);
	}

	public void GoToShop()
	{
		Singleton<SceneTransitionManager>.Instance.goToScene(2, MainSceneManager.goToShop);
	}

	public static void exit(String from){
		// Does nothing until setup has loaded, and after that each back press opens or closes the
		// exit panel.
		if (SetupController.loaded) {
			if (!instance.exitPanel.activeInHierarchy) {
				instance.exitPanel.SetActive (true);
			} else {
				instance.exitPanel.SetActive (false);
			}
		}
	}

	public void Quit(){
		Application.Quit ();
	}

	private void backPressed(String from){

	}

	public override void GoBack ()
	{
		pressedBack(string.Empty);
	}

	public void showUserBan(){
		setBackButtonLocked (true);
		userBan.SetActive (true);
	}

	public void SendEmail(){
		string email = "feedback@studio.example";
		string subject = MyEscapeURL("Clone Armies - feedback " + Singleton<PlayfabManager>.Instance.getNickname());
		string body = MyEscapeURL("");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	string MyEscapeURL (string url)
	{
		// EscapeURL writes spaces as "+", which mail clients keep as is, so "a b" becomes "a+b"
		// and then "a%20b".
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
