/*
 * Abstract base for a game session whose controller survives scene loads. The first instance
 * claims the static slot, persists, and runs MissionAwake once on every MissionController
 * component of its object. Every Awake, including those of duplicates created when a round reloads
 * the scene, runs RoundAwake on the persistent object's controllers. Start then runs RoundStart
 * and destroys the duplicate. The controller is itself a MissionController, so its own RoundAwake
 * advances CurrentRound. Pausing goes through GameTimeController, and exit paths clear state and
 * change scene.
 */
using System.Linq;
using UnityEngine;

//This class will be main logic controller for gaming session
public abstract class MainGameController : mNetworkBehaviour, MissionController
{
    //static instance of gaming controller
    public static MainGameController instance;

    protected bool playerSelectedUnit, playerDead;

    private int curRound = 0;

    protected bool alreadyWon;

    public bool previewShown
    {
        get;
        protected set;
    }

    protected int playerUnit = 1;
    protected int enemiesLevel = 1;

    public int CurrentRound
    {
        get
        {
            return curRound;
        }

        set
        {
            curRound = value;
        }
    }

    private MissionController[] controllers;

    protected override void Awake()
    {
        //find and hold instance of Game Controller
        base.Awake();
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(gameObject);

            controllers = instance.gameObject.GetComponents<MissionController>();

            for (var i = 0; i < controllers.Length; i++)
            {
                controllers[i].MissionAwake();
            }

            // Records the current scene's build index as the selected level.
            MissionsSelectNavigator.selectedLevel = MainSceneManager.getCurrentBuildIndex();//unoptimised, but the best place i could find for this line

        }

        // Controllers are read from the persistent instance's object, so a duplicate's Awake
        // drives the original controllers' round callbacks.
        controllers = instance.gameObject.GetComponents<MissionController>();

        for (var i = 0; i < controllers.Length; i++)
        {
            controllers[i].RoundAwake();
        }
    }

    protected virtual void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    protected abstract void ShowPreview();

    //called when Game Controller is initialized
    public virtual void Start()
    {
        for (var i = 0; i < controllers.Length; i++)
        {
            controllers[i].RoundStart();
        }

        // The duplicate is destroyed only after RoundStart has run on the persistent controllers.
        if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public virtual void UnitSelection(int unitID)
    {
    }

    //called when Cloningpart is over
    public virtual void OnStartCloning()
    {
        ResumeGame();

        Debug.Log("OnStartCloning in Main Game Controller");
        Singleton<GlobalCallbacksManager>.Instance.startedCloning();
    }

    protected virtual bool IsLastRound()
    {
        // With OneStarCloneCount 3 and 2 clones, 2+1 >= 3, so this counts as the last round.
        if (CloningManager.Instance.getCloneCount()+1 >= LevelsSettings.getCurrentLevelSettings().OneStarCloneCount)
        {
            return true;
        }
        return false;
    }

    //PLAYER RELATED
    //called when player selected a unit
    public abstract void OnUnitSelected(int unitID, bool me = true);

    //for unit spawn
    //called when unit should be spawned
    public abstract void SpawnUnit(int unitId, bool host = true);

    //called when local player died
    public abstract void OnLocalPlayerDied();

    public virtual void RoundAwake()
    {
        // The first load also passes through here, so the first round is numbered 1.
        CurrentRound++;
    }

    public abstract void MissionAwake();

    public abstract void RoundStart();

    //called when game is won
    public virtual void OnGameWon(float time = 0)
    {
        alreadyWon = true;
    }

    //called when game is lost
    public virtual void OnGameLost(string reason)
    {
    }

    protected abstract void OnBackButtonPressed();

    public void SetAlreadyWon()
    {
        alreadyWon = true;
    }

    public abstract void RestartMission();

    public virtual void Exit(int toScene = 1)
    {
        // The scene transition is requested before ClearGameState destroys this object.
        Singleton<SceneTransitionManager>.Instance.goToScene(toScene);
        ClearGameState();
    }

    public abstract void StartNextRound();

    protected virtual void ClearGameState()
    {
        UiManager.optionsDisplayed = false;
        Destroy(gameObject);
    }

    public void PauseGame()
    {
        GameTimeController.instance.pauseTime(true);
    }

    public void ResumeGame()
    {
        GameTimeController.instance.pauseTime(false);
    }

    public void buyMoreClones()
    {
        // State is cleared, then the current scene is stored so the shop can return to it before
        // scene 2 loads.
        ClearGameState();
        ShopNavigator.from = MainSceneManager.getCurrentBuildIndex();
        Singleton<SceneTransitionManager>.Instance.goToScene(2);
    }

    public int getEnemiesLevel()
    {
        return enemiesLevel;
    }
}
