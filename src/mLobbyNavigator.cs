/*
 * Controls the multiplayer lobby. On start it connects, saves the game, fires onLobbyEntered, and
 * accepts any pending invitation once connecting starts. Ranked, casual invite and invitation
 * actions run only while connected, and otherwise go through the reconnect dialog. A training
 * battle builds an AI coplayer one level ahead of the player and loads the skirmish scene in solo
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

public class mLobbyNavigator : SceneNavigator
{
	public static System.Action onLobbyEntered = null;

	public const string TRAINING_COPLAYER_NAME = "AI";

	/// <summary>
	/// Static, so an invitation set before the lobby loads is picked up by ConnectionStarted.
	/// </summary>
	public static Invitation currentInvitation;


	[SerializeField] private ConnectionLostDialog connectingDialog;
	[SerializeField] private SkirmishAutoMatchPanel skirmishPanel;
	[SerializeField] private MultiplayerConnectionStarter connectionStarter;
	[SerializeField] private FriendsSelectionController friendSelection;
	[SerializeField] private GameObject trainingDialog;


	protected override void Awake()
	{
		base.Awake();
	}

	protected virtual void ConnectionStarted(){
		if (currentInvitation != null) {
			acceptInvitation (currentInvitation);
			// Cleared so the same invitation is not accepted again.
			currentInvitation = null;
		}
	}

	protected override void Start()
	{
		base.Start();
		connectionStarter.startConnecting (ConnectionStarted);
		Time.timeScale = 1;
		Singleton<GameSavingManager> .Instance.doSave ();
		topBar.showSocialButton ();

		if (onLobbyEntered != null) {
			onLobbyEntered ();
		}
	}

	private void lostConnection(){
		Debug.Log ("Disconnected lobby");
	}

	private void connectionSuccess(){
		Debug.Log ("Connected lobby");
	}

	public void GoToShop()
	{
		ConnectionController.getInstance().exit();

		Singleton<SceneTransitionManager>.Instance.goToScene(2, MainSceneManager.goToShop);
	}

	public override void GoBack()
	{
		// Checks the lock again for callers that reach GoBack directly.
		if (!backButtonLocked) {
			exitToMenu ();
		}
	}

	public void exitToMenu(){
		if (ConnectionController.getInstance () != null) {
			ConnectionController.getInstance ().exit ();
		}
		Singleton<SceneTransitionManager>.Instance.goToScene(0,null);
	}

	public void startAIBattle(bool attack){
		
		ConnectionController.getInstance().setCoplayer(createTrainingPlayer());
		// setHost receives attack, so choosing to attack makes the player the host.
		ConnectionController.getInstance().setHost(attack);
		mNetworkBehaviour.SOLO_MODE = true;
		Singleton<SceneTransitionManager>.Instance.goToScene((int)LevelsProgressManager.MissionIndex.Skirmish,null);
	}

	private mPlayer createTrainingPlayer(){
		// Each unit and base equipment unit missing from the dictionary is added at level 1. One
		// below 9 is raised by one, and one at 9 or above is kept. For example 4 becomes 5 and 9
		// stays 9.
		Dictionary<int,int> unitLevels = Singleton<UserProgressManager>.Instance.getUnitLevelsDictionary ();
		foreach(Unit u in UnitsSettings.getSettings().getUnits()){
			if (!unitLevels.ContainsKey (u.unit.getIUnitId ())) {
				unitLevels [u.unit.getIUnitId ()] = 1;
			} else if( unitLevels[u.unit.getIUnitId ()] <  9) {
				unitLevels [u.unit.getIUnitId ()] = unitLevels [u.unit.getIUnitId ()] + 1;
			}
		}
		foreach(BaseEquipmentUnit beu in BaseSettings.getSettings().getEquipmentUnits()){
				
			if (!unitLevels.ContainsKey (beu.getIUnitId ())) {
				unitLevels [beu.getIUnitId ()] = 1;
			} else if( unitLevels[beu.getIUnitId ()] <  9) {
				unitLevels [beu.getIUnitId ()] = unitLevels [beu.getIUnitId ()] + 1;
			}
		}
		// The AI uses the player's current base, rating and cloning machine level together with
		// the raised unit levels.
		mPlayer coplayer = new mPlayer (TRAINING_COPLAYER_NAME, 
			Singleton<UserProgressManager>.Instance.getBaseProgress ().getCurrentBase (), 
			unitLevels, 
			 Singleton<SkirmishRatingManager> .Instance.getRating (),
			Singleton<UserProgressManager> .Instance.getMpCloningMachineLevel());
	
		return coplayer;
	}

	public void showTrainingDialog(){
		trainingDialog.SetActive (true);
		// Training and accepted invitations count as casual, and only rankedEnter clears the flag.
		SkirmishGameController.casual = true;
	}

	public void acceptInvitation(Invitation invitation){
		if (ConnectionController.getInstance ().isConnected ()) {
			SkirmishGameController.casual = true;
			skirmishPanel.ShowAcceptInvitation (invitation);
		} else {
			// Once the dialog calls back, the whole connection check runs again.
			connectingDialog.reconnect (() => {
				acceptInvitation (invitation);
			});
		}
	}
		
	public void openBaseDetail(){
		Singleton<SceneTransitionManager>.Instance.goToScene (38, null);
	}
		
	public void StartMission(int lvlId)
	{
		Singleton<SceneTransitionManager>.Instance.goToScene(lvlId,null);
	}
		
	public void casualInviteFriend(){
		if (ConnectionController.getInstance ().isConnected ()) {
			friendSelection.initialise (inviteFriendCasualSkirmishFinal);
		} else {
			connectingDialog.reconnect (() => {
				casualInviteFriend ();
			});
		}
	}

	private void inviteFriendCasualSkirmishFinal(PlayerFriend friend){
		if (friend == null) {
			return;
		}
		skirmishPanel.ShowInvitedPlayer(friend);
	}

	public void rankedEnter(){
		if (ConnectionController.getInstance ().isConnected ()) {
			SkirmishGameController.casual = false;
			skirmishPanel.ShowSkirmish ();
		} else {
			connectingDialog.reconnect (() => {
				rankedEnter ();
			});
		}
	}

	public void updateGame()
	{
		Application.OpenURL("market://details?id=com.clonearmies.belrevo");
	}

}
