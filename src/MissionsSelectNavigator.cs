/*
 * Drives the mission-select scene and is reachable through the static instance once Awake has run.
 * It wires the shop and continue buttons, saves the game on entry, and scrolls the card strip to
 * the last opened mission or to the latest completed one. The detail and launch methods pass the
 * chosen build index through the static selectedLevel. GoToMission stores it, and the no-argument
 * and bool overloads of GoToMissionFinal later load that scene, offering a resume dialog when a
 * save exists.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MissionsSelectNavigator : SceneNavigator
{
	public GameObject MissionDetail;

    public static MissionsSelectNavigator instance = null;

    /// <summary>
    /// Static, so it survives scene loads. 0 means no mission has been opened yet.
    /// </summary>
    public static int selectedLevel;

	[SerializeField] private Button continueButton;
    [SerializeField] private LevelCardsController levelCards;
    [SerializeField] private MissionLockedDialogController missionLockedDialog;
    [SerializeField] private mSandboxDetailController sandboxDetailDialog;
    [SerializeField] private GameObject[] initiallyDisabledButtons;
    [SerializeField] private Material grayscaleShader;
    [SerializeField] private CardTipController[] heroUnlockedTipCards;
    [SerializeField] private GameObject useSavedMissionDialog;
    [SerializeField] private Button shopButton;
    [SerializeField] private MonoBehaviour[] componentsToBlock;
    public MonoBehaviour[] ComponentsToBlock{get{ return componentsToBlock; }}

    public TutorialElement ShopButtonTutorialElement{
        get{ return shopButton.GetComponent<TutorialElement>();
        } }
    public TutorialElement ResumeButtonTutorialElement
    {
        get{ return continueButton.GetComponent<TutorialElement>(); }
    }

    private static bool adshown;
    protected override void Awake()
    {
        base.Awake();
        instance = this;
        // Records this scene's build index as the shop's return target on entry. GoToShop records
        // it again before leaving.
        ShopNavigator.from = MainSceneManager.getCurrentBuildIndex();

        shopButton.onClick.AddListener(GoToShop);
        // The continue button launches selectedLevel and keeps the existing save.
        continueButton.onClick.AddListener(()=>{ GoToMissionFinal(true); });

    }

protected override void Start()
    {
        base.Start();
        GameSavingManager.Instance.doSave();
        // Restores normal time in case the previous scene left it scaled.
        Time.timeScale = 1.0f;

        // After a mission has been opened once, returning here scrolls back to it instead of the
        // latest completed mission.
        if (selectedLevel != 0)
        {
            levelCards.scrollToLevel(selectedLevel);

        }
        else
        {
            ScrollToLatestMission();
        }

        GlobalCallbacksManager.Instance.missionSelectOpened();
    }

    public void ScrollToMission(int missionIndex)
    {
        levelCards.scrollToLevel(missionIndex);
    }

    private void ScrollToLatestMission(){
        // LatestCompletedMission is used as a position in the level list, and the build index at
        // that position is the scroll target.
        levelCards.scrollToLevel(LevelsSettings.getSettings().getLevels()[UserProgressManager.Instance.LatestCompletedMission].level.buildIndex);
    }

    public void GoToMenu()
    {
        
        // Scene build indices are fixed numbers here: 0 is the menu, 2 the shop and 4 the sandbox.
        SceneTransitionManager.Instance.goToScene(0);
        
    }

    public void GoToShop()
    {
        ShopNavigator.from = MainSceneManager.getCurrentBuildIndex();
        SceneTransitionManager.Instance.goToScene(2);

    }

    public void GoToMission(int lvl)
    {
		selectedLevel = lvl;
        MissionDetail.SetActive(true);
        MissionDetail.GetComponent<LevelDetailController>().init(lvl);

    }

    public void showMissionLocked(int starsLeft)
    {
        missionLockedDialog.show(starsLeft);
    }

	/// <summary>
	/// Without a save the mission loads directly. With a save the detail panel closes and the
	/// resume dialog opens, and that dialog then calls the bool overload.
	/// </summary>
	public void GoToMissionFinal(){

	    if (!GameSavingManager.Instance.hasSave(selectedLevel))
	    {
	        SceneTransitionManager.Instance.goToScene(selectedLevel);
        }
	    else
	    {
	        MissionDetail.SetActive(false);
	        useSavedMissionDialog.SetActive(true);
	        GlobalCallbacksManager.Instance.missionResumeOpened();
	    }
	}

    public void GoToMissionFinal(bool useSave)
    {
        // Choosing not to resume deletes the save before loading selectedLevel.
        if (!useSave)
        {
            GameSavingManager.Instance.deleteSave();
        }

        SceneTransitionManager.Instance.goToScene(selectedLevel);
    }

    /// <summary>
    /// Loads the given scene without touching selectedLevel or the save, and is used by cards that
    /// skip the detail panel.
    /// </summary>
    public void GoToMissionFinal(int lvl)
    {
        SceneTransitionManager.Instance.goToScene(lvl);
    }

    public void showSandbox(){
        sandboxDetailDialog.show();
    }

    public void goToSandbox(){
        SceneTransitionManager.Instance.goToScene(4);
    }

	public void AllMissionUnlock()

	{
        IAPManager.Instance.startPurchase("missionsunlock");
	}

    public override void GoBack(){
        GoToMenu();
    }

    public void showHeroUnlockedTips(){
        // Invoke looks the method up by its string name, so renaming showHeroUnlockedTipsFinal
        // stops this call. The delay is one second of scaled time.
        Invoke("showHeroUnlockedTipsFinal", 1f);
    }
    private void showHeroUnlockedTipsFinal(){
        // Pauses the game while the tips show, and the completion callback resumes it.
        Time.timeScale = 0f;
        CardTipsController.showTips(heroUnlockedTipCards, ()=>{
            Time.timeScale = 1f;
        });
    
    }
}
