/*
 * UI manager for the prolog level. Pause, resume, restart and exit are passed to the main game
 * controller, and completion sets up the result dialog. After completion, the exited flag turns
 * later pause calls into no-ops, so the pause panel cannot open over the result.
 */
using UnityEngine;

public class PrologUiManager : BaseUiManager
{
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private MissionCompletedDialogController completedPanel;

    private bool exited;

    public static PrologUiManager getInstance()
    {
        // The shared instance must be a PrologUiManager, or the cast throws.
        return (PrologUiManager)BaseUiManager.instance;
    }

    public override bool supportsDroppingBlueCoins()
    {
        return false;
    }

    public void pause()
    {
        if(exited)
            return;
        showUnitControl(false);
        pausePanel.SetActive(true);
        MainGameController.instance.PauseGame();
    }

    public void completed(float time, int clonesUsed)
    {
        exited = true;
        showUnitControl(false);
        completedPanel.setup(time, clonesUsed);
    }

    public void resume()
    {
        showUnitControl(true);
        pausePanel.SetActive(false);
        MainGameController.instance.ResumeGame();
    }

    public void restart()
    {
        MainGameController.instance.RestartMission();
    }

    public void exit()
    {
        MainGameController.instance.Exit(1);
    }
}
