/*
 * Base for each scene's navigator. It registers itself as the static Instance, resets the time
 * scale, wires the top bar's back button, and passes back presses through a tutorial check and a
 * lock before calling the scene's GoBack. It also opens shared prefab screens on its own camera,
 * and sets static shop fields before loading the shop scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SceneNavigator : MonoBehaviour
{
	public static SceneNavigator Instance;

	[SerializeField] protected TopBarController topBar;
	protected bool backButtonLocked;

	protected virtual void Awake()
	{
		Instance = this;
		Time.timeScale = 1;
	}

	protected virtual void Start()
	{
		// The top bar passes false, so its button skips the tutorial blocking check.
		topBar.initialise (() => backPressed (false));
		if (TutorialManager.Instance != null) {
			TutorialManager.Instance.SetTutorialCamera (GetComponent<Camera> ());
		}
	}

	public void setBackButtonLocked(bool locked)
	{
		backButtonLocked = locked;
	}

	public virtual void backPressed(bool androidBackButton = false)
	{
		// Only the hardware back key is held back while a tutorial is blocking.
		if (androidBackButton) {

			if (TutorialManager.Instance != null) {
				if (TutorialManager.Instance.IsBlocking) {
					return;
				}
			}
		}
		if (backButtonLocked == false)
		{
			GoBack();
		}
	}

	protected virtual void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			backPressed (true);
		}
	}

	public void showQuests(){
		GameObject go = Instantiate (Resources.Load<GameObject> ("prefabs/ui/Quests"));
		// Needs a Camera on this object, because the new canvas renders through it.
		go.GetComponent<Canvas> ().worldCamera = GetComponent<Camera> ();

	}
		
	public void openSettings(){
		GameObject go = Instantiate (Resources.Load<GameObject> ("prefabs/ui/Settings"));		
		go.GetComponent<Canvas> ().worldCamera = GetComponent<Camera> ();
	}

	public void openSocial(){
		// A logged-in user with a nickname gets the screen. A user who is not logged in gets a
		// login attempt that opens the screen on success. A logged-in user without a nickname gets
		// nothing.
		if (Singleton<AccountManager> .Instance.isUserLoggedIn () && Singleton<PlayfabManager> .Instance.hasNickname()) {
			GameObject go = Instantiate (Resources.Load<GameObject> ("prefabs/ui/Social"));		
			go.GetComponent<Canvas> ().worldCamera = GetComponent<Camera> ();
		} else if(!Singleton<AccountManager> .Instance.isUserLoggedIn ()){
			Singleton<AccountManager> .Instance.tryAccountLogin(openSocialWhenNotConnectedResult);
		}
	}

	private void openSocialWhenNotConnectedResult(AccountManager.LoginResult res){
		if (res == AccountManager.LoginResult.SUCCESS) {
			openSocial();
		}else{
			ToastMessageManager.showMessage ("no connection");
		}
	}

	public void purchaseUnlockMissions()
	{
		Singleton<IAPManager>.Instance.startPurchase ("missionsunlock", null);
	}

	public TopBarController getTopBar(){
		return topBar;
	}

	public abstract void GoBack();

	public virtual void GoToShopCoins()
	{
		ShopNavigator.from = MainSceneManager.getCurrentBuildIndex ();
		ShopNavigator.toGetCoins = true;
		Singleton<SceneTransitionManager>.Instance.goToScene(2, null);
	}
	public virtual void GoToShopDna()
	{
		ShopNavigator.from = MainSceneManager.getCurrentBuildIndex ();
		ShopNavigator.toGetDna = true;
		Singleton<SceneTransitionManager>.Instance.goToScene(2, null);
	}

}
