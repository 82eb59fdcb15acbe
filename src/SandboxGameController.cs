/*
 * Runs the endless sandbox mode on top of the main game flow. Choosing a unit starts cloning
 * straight away. Spawned units and clones are handed to SandboxGenerator so terrain keeps
 * appearing ahead of them. Clone spawns and enemy kills are added to persisted counters.
 * Restarting and advancing rounds both reload the current scene.
 */
using System;
using UnityEngine;

public class SandboxGameController : MainGameController {

    public static Action<int> onSingleGameStarted;
    public static Action<int, int> onSingleGameCompleted;

    /// <summary>
    /// Empty, so no preview is shown; MissionAwake marks the preview as already shown.
    /// </summary>
    protected override void ShowPreview() {
    }

    public override void OnUnitSelected(int unitID, bool me = true) {
        playerSelectedUnit = true;
        playerUnit = unitID;
        OnStartCloning();
    }

    public override void SpawnUnit(int unitId, bool host = true) {
        GameObject unit = UnitsSettings.getUnit(unitId).spawn(SpawnMachineController.instance.getSpawnPlace());
        SandboxGenerator.instance.addProximityTarget(unit);
        // Reads the stored total and writes it back plus one; onEnemyKilled does the same for
        // kills.
        PersistedValue clones = new PersistedValue(PersistedKey.SANDBOX_CLONES, 0);
        clones.setValue(clones.getValue() + 1);
    }

    public override void OnLocalPlayerDied() {
        UiManager.getInstance().showDeathDialog();
    }

    public override void MissionAwake() {
        previewShown = true;
    }

    public override void RoundStart() {
        // The label shows the clone count plus one.
        CloneCountTextController.showOnlyCloneCount("" + (CloningManager.Instance.getCloneCount() + 1));
        PauseGame();
    }

    protected override void OnBackButtonPressed() {
        UiManager.getInstance().pausePressed();
    }

    public override void RestartMission() {
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex(), null);
        // The scene change is requested before the game state is cleared.
        ClearGameState();
    }

    public override void StartNextRound() {
        PauseGame();
        CloningManager.Instance.prepareForNextRound();
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex(), null);
    }

    public override void OnStartCloning() {
        base.OnStartCloning();
        UiManager.getInstance().setPlayMode();
        SpawnMachineController.instance.startCloning(playerUnit, CloningManager.Instance.getCloneCount());
    }

    protected override void Awake() {
        base.Awake();
        // Removing the handler before adding it keeps it from being attached twice; OnDestroy
        // removes it again.
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemyKilled -= onEnemyKilled;
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemyKilled += onEnemyKilled;
    }

    private void OnDestroy() {
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemyKilled -= onEnemyKilled;
    }

    public static SandboxGameController getInstance() {
        // The cast throws if the current controller is a different MainGameController type.
        return (SandboxGameController) instance;
    }

    public void cloneSpawned(GameObject clone) {
        SandboxGenerator.instance.addProximityTarget(clone);
    }

    private void onEnemyKilled(int unitId) {
        PersistedValue kills = new PersistedValue(PersistedKey.SANDBOX_KILLS, 0);
        kills.setValue(kills.getValue() + 1);
    }
}
