/*
 * Main in-game UI manager. It switches panels for preview, play, mission failure, completion,
 * objective, death and options, and passes button presses to the game, spawn and time controllers.
 * The options panel doubles as the pause screen: pausePressed records whether time was already
 * paused, and hideOptions restores that state. The static optionsDisplayed flag carries into the
 * next scene, so if it is still set when a scene starts, Start's pausePressed call runs
 * hideOptions and clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : BaseUiManager
{
    public static bool optionsDisplayed = false;
    private bool playerIsDead;
    /// <summary>
    /// The pause state from before options opened; it is false in each new instance, so options
    /// closed through Start always unpause time.
    /// </summary>
    private bool wasPaused;

    [SerializeField] private Color gray;
    [SerializeField] private Color white;
    private bool exited;

    [SerializeField] private GameObject buyPanel;
    [SerializeField] private GameObject[] topPanelGameStatusObjects;

    [SerializeField] private GameObject pauseButton;
    [SerializeField] private GameObject optionsPanel;
    [SerializeField] private Text optionsMissionNameText;
    [SerializeField] private GameObject previewPanel;

    [SerializeField] private DeathDialogController deathDialog;

    [SerializeField] private GameObject cloneButton;

    [SerializeField] private DefendMissionTimerController defendingTimer;

    [SerializeField] private GameObject missionFailedPanel;
    [SerializeField] private Text missionFailedReason;

    [SerializeField] private GameObject objectivePanel;

    [SerializeField] MissionCompletedDialogController missionCompletedPanel;

    public static UiManager getInstance()
    {
        return (UiManager)BaseUiManager.instance;
    }

    protected override void Awake()
    {
        base.Awake();

        // The defend timer starts hidden and appears only after setPlayMode or hideInfo(false).
        defendingTimer.hide(true);
    }

    void Start()
    {
        if(optionsDisplayed)
            pausePressed();
    }

    public void setPreviewMode()
    {
        // Preview hides the buy panel and the status info; setPlayMode later shows only the defend
        // timer again, not the buy panel or the top status objects.
        buyPanel.SetActive(false);
        hideInfo(true);
    }

    public void showMissionFailedPanel(string reason)
    {
        showUnitControl(false);
        missionFailedPanel.SetActive(true);
        missionFailedReason.text = reason;
    }

    public void showObjective()
    {
        objectivePanel.SetActive(true);
        objectivePanel.GetComponent<Animator>().SetBool("showing", true);
    }

    public void hideObjective()
    {
        objectivePanel.GetComponent<Animator>().SetBool("showing", false);
    }

    public void showMissionCompletedPanel(float time, int clonesUsed)
    {
        // Hides controls, status info and the pause button before setting up the dialog, so no
        // pause can be opened over the result.
        exited = true;
        showUnitControl(false);
        hideInfo(true);
        pauseButton.SetActive(false);
        missionCompletedPanel.setup(time, clonesUsed);
    }

    public void setPlayMode()
    {
        defendingTimer.hide(false);
    }

    public void hideInfo(bool hide)
    {
        defendingTimer.hide(hide);
        // The hide flag is inverted for SetActive, so hideInfo(true) deactivates every status
        // object.
        foreach (var o in topPanelGameStatusObjects)
        {
            o.SetActive(!hide);
        }
    }

    public void showCloneButton(bool show)
    {
        cloneButton.SetActive(show);
    }

    public void exitPressed()
    {
        exited = true;
        MainGameController.instance.Exit(1);
    }

    public void restartPressed()
    {
        MainGameController.instance.RestartMission();
    }

    public void showDefendingTime(float time)
    {
        defendingTimer.setTimer(time);
    }

    public void pausePressed()
    {
        // A second press while options are open works as a toggle and closes them.
        if (optionsDisplayed)
        {
            hideOptions();
            return;
        }

        // While dead, the death dialog is hidden under the options and shown again by hideOptions
        // instead of unit controls being restored.
        if (playerIsDead)
        {
            deathDialog.hide();
        }

        // Must be read before pauseTime(true), or the stored state would reflect this pause rather
        // than the one before it.
        wasPaused = GameTimeController.instance.isPaused();
        GameTimeController.instance.pauseTime(true);
        optionsDisplayed = true;
        optionsPanel.SetActive(true);
        // Line breaks in the level name are flattened so it fits on a single line. The sandbox is
        // no listed level and keeps its own name.
        if (LevelsSettings.getCurrentLevelSettings() != null)
            optionsMissionNameText.text = LevelsSettings.getCurrentLevelSettings().levelName.Replace("\r", " ").Replace("\n", " ");
        showUnitControl(false);
    }

    public void cloneButtonPressed()
    {
        SpawnMachineController.instance.spawnButtonPressed();
    }

    public void showDeathDialog()
    {
        // playerIsDead stays set until startNextRound clears it, and it changes how options open
        // and close.
        playerIsDead = true;
        deathDialog.show();
        showUnitControl(false);
    }

    public void startNextRound()
    {
        playerIsDead = false;
        MainGameController.instance.StartNextRound();
    }

    public void hideOptions()
    {
        if (playerIsDead)
        {
            deathDialog.show();
        }
        else
        {
            showUnitControl(true);
        }
        // Restores the state captured in pausePressed; if time was already paused before options
        // opened, it stays paused.
        GameTimeController.instance.pauseTime(wasPaused);
        optionsDisplayed = false;
        optionsPanel.SetActive(false);
    }

    public void togglePreviewPanel(bool state)
    {
        previewPanel.SetActive(state);
    }
}
