/*
 * Runs a single-player mission as a sequence of rounds, with the scene reloaded between them and
 * one clone per round. CloningManager keeps the earlier clones' records, which are saved so an
 * interrupted mission resumes at the right round. RoundStart either shows the level preview or
 * pauses, updates the clone counter and saves. The unit choice starts cloning, and win, loss,
 * restart and exit clear the save and report through GlobalCallbacksManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SingleplayerGameController : MainGameController
{
    public static SingleplayerGameController getInstance()
    {
        return ((SingleplayerGameController)MainGameController.instance);
    }

    private GameObject currentPlayer;

    //@Override
    public override void MissionAwake()
    {
        // A save restores the clone records and puts the mission in the round after them: 2 saved
        // clones give round 3, with the preview skipped.
        if (Singleton<GameSavingManager>.Instance.hasSave(MainSceneManager.getCurrentBuildIndex()))
        {
            CloningManager.Instance.setCloneRecords(Singleton<GameSavingManager>.Instance.loadMissionState());
            CurrentRound = CloningManager.Instance.getCloneCount() + 1;
            previewShown = true;
        }
        else if (LevelsSettings.getCurrentLevelSettings().noPreviewOrCinematics)
        {
            // Levels without a preview or cinematics begin one round later, marked as previewed,
            // so RoundStart goes straight to play.
            CurrentRound++;
            previewShown = true;
        }
    }

    public override void RoundAwake()
    {
        base.RoundAwake();
        // Load settings for the specific level
        enemiesLevel = LevelsSettings.getCurrentLevelSettings().EnemyLevel;

        // The game-started report is sent only in round 2.
        if (CurrentRound == 2)
        {
            Singleton<GlobalCallbacksManager>.Instance.singleplayerGameStarted(MainSceneManager.getCurrentBuildIndex());
        }
    }

    public override void RoundStart()
    {
        if (!previewShown)
        {
            ShowPreview();
        }
        else
        {
            CameraController.instance.setFollowTarget(SpawnMachineController.instance.getSpawnPlace());
            PauseGame();
            calculateStarsCount();
            // Saving starts once at least one clone exists, so a round with no earlier clones
            // writes no save.
            if (CloningManager.Instance.getCloneCount() > 0)
            {
                Singleton<GameSavingManager>.Instance.saveMissionState(MainSceneManager.getCurrentBuildIndex(), CloningManager.Instance.getCloneRecords());
            }
        }
    }

    /// <summary>
    /// Levels with cinematics skip the LevelPreviewController call; previewEnded is its callback,
    /// which marks the preview shown and reloads the scene.
    /// </summary>
    protected override void ShowPreview()
    {
        ResumeGame();
        UiManager.getInstance().setPreviewMode();

        if (!LevelsSettings.getCurrentLevelSettings().hasCinematics)
            LevelPreviewController.instance.showPreview(previewEnded);
    }

    public void KillCurrentPlayer()
    {
        // Only a live, existing player is killed, so repeated calls do nothing.
        if (currentPlayer != null && !playerDead)
        {
            currentPlayer.GetComponent<HealthCounter>().kill();
        }
    }

    private void calculateStarsCount()
    {
        int starsCount;
        // The count includes the clone now playing.
        int currentClonesCount = CloningManager.Instance.getCloneCount()+1;

        // Single-star levels show the count against OneStarCloneCount with the final flag true and
        // skip the tier choice.
        if (LevelsSettings.getCurrentLevelSettings().singleStarLevel)
        {
            CloneCountTextController.setCloneCount(currentClonesCount+"/"+ LevelsSettings.getCurrentLevelSettings().OneStarCloneCount ,1, true);
            return;
        }

        int clonesCount;
        // Shows the best tier still reachable: with ThreeStarsCloneCount 2, TwoStarsCloneCount 4
        // and 3 clones in use, 3 exceeds 2 but not 4, giving 2 stars and "3/4".
        if (LevelsSettings.getCurrentLevelSettings().ThreeStarsCloneCount >= currentClonesCount)
        {
            starsCount = 3;
            clonesCount = LevelsSettings.getCurrentLevelSettings().ThreeStarsCloneCount;
        }
        else if (LevelsSettings.getCurrentLevelSettings().TwoStarsCloneCount >= currentClonesCount)
        {
            starsCount = 2;
            clonesCount = LevelsSettings.getCurrentLevelSettings().TwoStarsCloneCount;
        }
        else
        {
            starsCount = 1;
            clonesCount = LevelsSettings.getCurrentLevelSettings().OneStarCloneCount;
        }
        CloneCountTextController.setCloneCount(currentClonesCount + "/" + clonesCount, starsCount, false);
    }

    public void previewEnded()
    {
        previewShown = true;

        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
    }

    public bool isPreviewShown()
    {
        return previewShown;
    }

    #region Events

    //@Override
    public override void OnUnitSelected(int unitId, bool me = true)
    {
        // Deducts the chosen unit's price from the mission balance, remembers the unit and starts
        // cloning with it.
        MoneyManager.instance.setMoney(MoneyManager.instance.getMoney() - UnitsSettings.getUnit(unitId).getIUnitBluePrice());
        playerSelectedUnit = true;
        playerUnit = unitId;
        OnStartCloning();
    }

    public override void OnGameWon(float time = 0)
    {
        base.OnGameWon(0);
        PauseGame();
        UiManager.getInstance().showMissionCompletedPanel(GameTimeController.instance.getCurrentMissionTime(), CloningManager.Instance.getCloneCount()+1);
        List<int> clonesRecord = CloningManager.Instance.getClonesUsed();
        // The current unit is appended to the earlier clones to form the full record that is
        // reported.
        clonesRecord.Add(playerUnit);
        Singleton<GameSavingManager>.Instance.deleteSave();
        Singleton<GlobalCallbacksManager>.Instance.singleplayerGameCompleted(MainSceneManager.getCurrentBuildIndex(), clonesRecord, GameTimeController.instance.getCurrentMissionTime());
    }

    public override void OnGameLost(string reason)
    {
        Singleton<GameSavingManager>.Instance.deleteSave();
        UiManager.getInstance().showMissionFailedPanel(reason);
        // Passing true reports the failure whatever the round.
        MissionFailed(true);
        PauseGame();
    }

    public override void OnStartCloning()
    {
        base.OnStartCloning();
        UiManager.getInstance().setPlayMode();
        SpawnMachineController.instance.startCloning(playerUnit, CloningManager.Instance.getCloneCount());
    }
    #endregion

    #region GameStateControlMethods
    public int getCurrentRound()
    {
        return CurrentRound;
    }
    
    //@Override
    public override void SpawnUnit(int unitId, bool host = true)
    {
        currentPlayer = UnitsSettings.getUnit(unitId).spawn(SpawnMachineController.instance.getSpawnPlace());
    }

    //@Override
    public override void OnLocalPlayerDied()
    {
        // Deaths after a win are ignored. In the last round a death loses the mission; otherwise
        // the death dialog is shown.
        if (alreadyWon) return;
        PauseGame();
        if (IsLastRound())
        {
            OnGameLost("You have used all of your clones!");
        }
        else
        {
            UiManager.getInstance().showDeathDialog();
        }
    }

    #region InterfaceCallbacks

    protected override void OnBackButtonPressed()
    {
        UiManager.getInstance().pausePressed();
    }

    /// <summary>
    /// Deletes the save and reports abandonment only from round 3 onward, then reloads the scene.
    /// </summary>
    public override void RestartMission()
    {
        Singleton<GameSavingManager>.Instance.deleteSave();
        MissionFailed(false);
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
        ClearGameState();
    }

    /// <summary>
    /// Unlike StartNextRound and RestartMission, this reloads without preparing clone records or
    /// deleting the save.
    /// </summary>
    public void restartRound()
    {
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
        ClearGameState();
    }

    public override void Exit(int toScene = 1)
    {
        MissionFailed(false);
        base.Exit(toScene);
    }

    #endregion
    #endregion

    #region Other
    /// <summary>
    /// Reports a failure when lost is true, or when the mission is left from round 3 onward, unless
    /// it was already won. Exiting in round 2 reports nothing; exiting in round 3 does.
    /// </summary>
    private void MissionFailed(bool lost = false)
    {
        if (CurrentRound >= 3 || lost)
        {
            if (!alreadyWon)
            {
                List<int> clonesRecord = CloningManager.Instance.getClonesUsed();
                clonesRecord.Add(playerUnit);
                Singleton<GlobalCallbacksManager>.Instance.singleplayerGameFailed(MainSceneManager.getCurrentBuildIndex(), clonesRecord, GameTimeController.instance.getCurrentMissionTime());
            }
        }
    }

    /// <summary>
    /// Pauses, prepares the clone records and reloads this scene for the next round.
    /// </summary>
    public override void StartNextRound()
    {
        PauseGame();
        CloningManager.Instance.prepareForNextRound();
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
    }
    #endregion
}
