/*
 * Runs the tutorial prologue. The first RoundStart pauses time for the story cards, then plays an
 * intro cinematic that pans the camera left and reports two enemy kills; later RoundStarts go
 * straight to cloning. Successive SpawnUnit calls walk through tutorial steps: the first tip cards
 * with shoot and move-right prompts, the second tip cards with a shield hint, then a jump reminder
 * in round 3. Each prompt pauses the game and resumes it on a player action, through one-shot
 * subscriptions to onShoot or onGoRight or a tap-to-continue overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class PrologGameController : MainGameController, Jumpable
{
    /// <summary>
    /// The prologue has no preview and no unit choice, so both overrides do nothing.
    /// </summary>
    protected override void ShowPreview() {}
    public override void OnUnitSelected(int unitID, bool me = true) {}
    // Tips
    [SerializeField]
    private CardTipController[] storyTipCards;
    [SerializeField]
    private CardTipController[] gameplayTipCards;
    [SerializeField]
    private CardTipController[] gameplayTip2Cards;
    // Buttons
    private UiUnitControlButtonManager rightUIButton;
    private UiUnitControlButtonManager shootUIButton;
    private UiUnitControlButtonManager jumpUIButton;
    [SerializeField]
    private GameObject tapToContinuePrefab;
    [SerializeField]
    private float leftBound;
    // Triggers
    [SerializeField]
    private IngameTrigger shootWarningTrigger;
    // Cinematics
    private bool cinematicsShown = false;
    private const float maxSpeed = 30f;
    private float currentSpeed = 0;
    // Status
    private bool gameplayTipsShown = false;
    private bool gameplayTips2Shown = false;
    /// <summary>
    /// Set by jumpUp; a true value stops the round-3 jump reminder.
    /// </summary>
    public bool HasJumpedAlready { get; private set; }

    /// <summary>
    /// The cast throws InvalidCastException if the current MainGameController is not a
    /// PrologGameController.
    /// </summary>
    public static PrologGameController getInstance()
    {
        return ((PrologGameController)MainGameController.instance);
    }

    public override void RoundStart()
    {
        // OnUnitUISpawned removes itself after its first call, so the control buttons are captured
        // once per subscription.
        Singleton<GlobalCallbacksManager>.Instance.onUnitUISpawned += OnUnitUISpawned;
        UnitsSettings.getUnit(1);// force load of units

        // After the cinematic has played, later rounds skip it: cloning starts at once and the
        // camera jumps 999 units left instead of panning.
        if (cinematicsShown)
        {
            
            PrologObjectsController.instance.disableObjects(true);
            OnStartCloning();
            CameraController.instance.setRightBound(52);
            this.moveCamera(-999f);
        }
        else
        {
            // Time stays paused while the story cards are up; closing them unpauses and starts the
            // cinematic, which sets cinematicsShown.
            GameTimeController.instance.pauseTime(true);
            CardTipsController.showTips(storyTipCards, () => {
                PrologObjectsController.instance.disableObjects(false);
                GameTimeController.instance.pauseTime(false);
                StartCoroutine(introCinematicRoutine());
            });
        }
    }

    /// <summary>
    /// No mission loss here: unless the game is already won, every death starts the next round.
    /// </summary>
    public override void OnLocalPlayerDied()
    {
        if (!alreadyWon)
        {
            StartNextRound();
        }
    }

    protected override void OnBackButtonPressed()
    {
        PrologUiManager.getInstance().pause();
    }

    #region GameStateControlMethods

    public override void RestartMission()
    {
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
        ClearGameState();
    }

    /// <summary>
    /// Prepares the clone records, then reloads this same scene for the next round.
    /// </summary>
    public override void StartNextRound()
    {
        CloningManager.Instance.prepareForNextRound();
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
    }

    public override void OnStartCloning()
    {
        //Unpause game
        GameTimeController.instance.RoundStart();

        // Clones always use unit id 1 here.
        SpawnMachineController.instance.startCloning(1, CloningManager.Instance.getCloneCount());
    }

    public override void OnGameWon(float time = 0)
    {
        GameTimeController.instance.pauseTime(true);
        // The count adds one for the clone now playing, so 2 earlier clones are reported as 3.
        PrologUiManager.getInstance().completed(GameTimeController.instance.getCurrentMissionTime(), CloningManager.Instance.getCloneCount() + 1);
    }
    #endregion

    #region Events

    public void OnUnitUISpawned(GameObject right, GameObject shoot, GameObject jump)
    {
        Debug.Log("UnitUISpawned");
        rightUIButton = right.GetComponent<UiUnitControlButtonManager>();
        shootUIButton = shoot.GetComponent<UiUnitControlButtonManager>();
        jumpUIButton = jump.GetComponent<UiUnitControlButtonManager>();
        Singleton<GlobalCallbacksManager>.Instance.onUnitUISpawned -= OnUnitUISpawned; //We don't want to receive this anymore
    }

    #endregion

    #region GamePlayMethods

    public override void SpawnUnit(int unitId, bool host = true)
    {
        UnitsSettings.getUnit(unitId).spawn(SpawnMachineController.instance.getSpawnPlace());

        // The flags chain the tips across spawns: the first spawn shows the first cards after 0.5
        // s, the next spawn the second cards, and in round 3 a player who has not jumped gets the
        // jump reminder after 5 s.
        if (!gameplayTipsShown)
        {
            Invoke("showGameplayTips", 0.5f);
        }
        else if (!gameplayTips2Shown)
        {
            Invoke("showGameplayTips2", 0.5f);
        }
        else if (CurrentRound == 3 && !HasJumpedAlready)
        {
            Invoke("ShowJumpWarning", 5);
        }
    }

    #endregion

    #region Highlights

    /// <summary>
    /// Pauses, pulses the jump button and resumes once the player taps to continue.
    /// </summary>
    private void ShowJumpWarning()
    {
        PauseGame();
        ToastMessageManager.showMessage("Remember to jump to avoid the bullets.", null, 1.2f);
        jumpUIButton.StartPulsing();
        SetTapToContinue(() => { ResumeGame(); });
    }

    private void showGameplayTips()
    {
        gameplayTipsShown = true;
        float vol = AudioListener.volume;
        // The earlier pause state is kept so closing the cards restores it rather than always
        // unpausing.
        bool wasPaused = GameTimeController.instance.isPaused();
        GameTimeController.instance.pauseTime(true);

        CardTipsController.showTips(gameplayTipCards, () => {
            PrologObjectsController.instance.disableObjects(true);
            GameTimeController.instance.pauseTime(wasPaused);
            // Arms the trigger for the enemy bullet layer; when it fires, OnShootWarningStepped
            // pauses until the player shoots.
            shootWarningTrigger.Set(OnShootWarningStepped, true, GameLayers.EnemyBullet);
            StartCoroutine(GamePlayTimedInstructions());
        });
    }

    private void SetTapToContinue(System.Action callback)
    {
        GameObject tapToContinue = Instantiate(tapToContinuePrefab);
        // Passing false keeps the prefab's local layout under the UI root instead of its world
        // position.
        tapToContinue.transform.SetParent(BaseUiManager.instance.gameObject.transform, false);
        tapToContinue.GetComponent<TapToContinue>().Set(callback);
    }

    private void OnShootWarningStepped()
    {
        ToastMessageManager.showMessage("Watch out! Shoot!", null, 0);
        PauseGame();
        shootUIButton.StartPulsing();
        // OnShoot unsubscribes itself, so only the first shot after the warning resumes the game.
        Singleton<GlobalCallbacksManager>.Instance.onShoot += OnShoot;
    }

    private void OnShoot()
    {
        Debug.Log("Shooting");
        Singleton<GlobalCallbacksManager>.Instance.onShoot -= OnShoot;
        ResumeGame();
    }

    /// <summary>
    /// After a one-second wait, pulses the right button and pauses until the first onGoRight event,
    /// which OnGoRight uses to unsubscribe and resume.
    /// </summary>
    private IEnumerator GamePlayTimedInstructions()
    {
        ToastMessageManager.showMessage("Hurry up!", () => { }, 0);
        yield return new WaitForSeconds(1);
        rightUIButton.StartPulsing();
        ToastMessageManager.showMessage("Move right and confront Dalvorix!", null, 2f);
        Singleton<GlobalCallbacksManager>.Instance.onGoRight += OnGoRight;
        PauseGame();
    }

    private void OnGoRight()
    {
        Singleton<GlobalCallbacksManager>.Instance.onGoRight -= OnGoRight;
        ResumeGame();
    }

    /// <summary>
    /// Tap callback for the second instructions: resumes play and points the player right again.
    /// </summary>
    private void OnTappedToContinueAfterDying()
    {
        ResumeGame();
        rightUIButton.StartPulsing();
    }

    /// <summary>
    /// Second-round hint: after one second it pauses, shows the shield tip and waits for a tap.
    /// </summary>
    private IEnumerator GamePlayTimedInstructions2()
    {
        ToastMessageManager.showMessage("Wait a second!", null, 0);
        yield return new WaitForSeconds(1f);
        PauseGame();
        ToastMessageManager.showMessage("Stay close behind your older clone and use him as your shield!", null, 2.5f);
        SetTapToContinue(OnTappedToContinueAfterDying);
    }

    /// <summary>
    /// Same pause handling as showGameplayTips, but no shoot trigger is armed.
    /// </summary>
    private void showGameplayTips2()
    {
        gameplayTips2Shown = true;
        float vol = AudioListener.volume;
        bool wasPaused = GameTimeController.instance.isPaused();
        GameTimeController.instance.pauseTime(true);

        CardTipsController.showTips(gameplayTip2Cards, () => {
            PrologObjectsController.instance.disableObjects(true); 
            GameTimeController.instance.pauseTime(wasPaused);
            StartCoroutine(GamePlayTimedInstructions2());
        });
    }

    #endregion

    #region Cinematics

    /// <summary>
    /// Uses real-time waits. cinematicsShown is set first, so a later RoundStart skips the
    /// cinematic. The two kills go to VictoryConditions, where a deathmatch level also checks for
    /// victory.
    /// </summary>
    IEnumerator introCinematicRoutine()
    {
        cinematicsShown = true;
        yield return new WaitForSecondsRealtime(0.1f);
        DalvorixPrologController.instance.startMachine();
        yield return new WaitForSecondsRealtime(4.5f);
        yield return transitToLeftRoutine();
        VictoryConditions.instance.OnEnemyKilled(1);
        VictoryConditions.instance.OnEnemyKilled(1);
    }

    IEnumerator transitToLeftRoutine()
    {
        // Aspect ratio times orthographic size is half the visible width, so the target x of
        // leftBound plus offset puts the camera's left edge on leftBound.
        float widToHeight = ((float)Screen.width) / ((float)Screen.height);
        float offset = widToHeight * CameraController.instance.gameObject.GetComponent<Camera>().orthographicSize;
        while (CameraController.instance.gameObject.transform.position.x > leftBound + offset)
        {
            if (currentSpeed < maxSpeed)
            {
                // Speed grows by 6 units per second until it reaches 30; the last step may go
                // slightly past 30.
                currentSpeed += Time.deltaTime * 6f;
            }
            float distanceToTarget = CameraController.instance.gameObject.transform.position.x - (leftBound + offset);
            if (distanceToTarget < 20f)
            {
                // Within 20 units the speed scales with the remaining distance, plus 0.2 units per
                // second so it still arrives: at 10 units and speed 30 it moves 15.2 units per
                // second.
                moveCamera((-currentSpeed * (distanceToTarget / 20f) - 0.2f) * Time.deltaTime);
            }
            else
            {
                moveCamera(-currentSpeed * Time.deltaTime);
            }
            // The loop stops once x is at or left of the target, so the last frame's step can pass
            // it slightly.
            yield return null;
        }
    }

    private void moveCamera(float deltaX)
    {
        // Only x changes; y and z are kept.
        CameraController.instance.gameObject.transform.position = new Vector3(CameraController.instance.gameObject.transform.position.x + deltaX, CameraController.instance.gameObject.transform.position.y, CameraController.instance.gameObject.transform.position.z);
    }
    #endregion

    #region Events

    public void jumpUp(bool on)
    {
        Debug.Log("jumpUp: " + on);
        // Any call counts as a jump, whatever the value of on.
        if (!HasJumpedAlready)
        {
            HasJumpedAlready = true;
        }
    }
    #endregion

    #region Outdated

    public override void MissionAwake()
    {
        
    }

    #endregion


}
