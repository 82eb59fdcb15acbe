/*
 * Scene-wide UI controller for skirmish matches, reached through the static mInstance that Awake
 * sets. It switches panels and buttons between preview, play and end states. It shows the timer,
 * coins, clone count, player cards and result dialogs, and passes exit and surrender presses to
 * the game controller. The exited flag records a chosen exit, so a later disconnect does not bring
 * up the disconnected dialog. Only the host may surrender; the non-host gets a toast and a
 * grayscale surrender button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class mUiManager : BaseUiManager
{
    //------------------------------------ INSTANCE --------------------------------
    public static mUiManager mInstance;

    [SerializeField] Color gray, white;
    [SerializeField] GameObject exitButton, moreButton, moreDialog;
    [SerializeField] Image surrenderButtonImage;
    [SerializeField] Text moreDialogText;

    [SerializeField] SkirmishGameInfoPanelController gameInfoPanel;
    [SerializeField] MultiplayerResultPanel victoryPanel;

    [SerializeField] GameObject tutorialFailedPanel;
    [SerializeField] Text tutorialFailedText;

    [NonSerialized]
    private Boolean exited = false;

    [SerializeField] mWaitingPanelManager waitingPanel;
    [SerializeField] GameObject buyPanel;
    [SerializeField] GameObject[] topPanelGameStatusObjects;
    [SerializeField] SkirmishDisconnectedDialogController disconnectedPanel;
    [SerializeField] GameObject synchronizingPanel;
    [SerializeField] SkirmishTimer skirmishTimer;
    [SerializeField] Text cloneCountText;
    [SerializeField]
    private Text nextTurnCoins;
    [SerializeField]
    private TrainingCompletedDialogController trainingCompleted;

    [SerializeField]
    private GameObject surrenderDialog;

    [SerializeField]
    Material grayscale;

    //------------------------------------ METHODS --------------------------------

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // The timer starts hidden and is shown by setPlayMode or showSkirmishTopPanel.
        skirmishTimer.hide(true);
    }

    public void showDisconnectedPanel(bool casual)
    {
        // This is skipped once the player has pressed exit.
        if (!exited)
        {
            disconnectedPanel.show(casual);
            showUnitControl(false);
        }
    }

    public void showCloneCountText(string text)
    {
        cloneCountText.text = text;
    }

    public override void addUnitControlUI(RectTransform rect)
    {
        base.addUnitControlUI(rect);
    }

    public void setPreviewMode()
    {
        buyPanel.SetActive(false);
        waitingPanel.gameObject.SetActive(false);

        showSkirmishTopPanel(false);
    }

    public void showSurrenderDialog(bool show)
    {
        // Only a request to open is refused for the non-host. Closing always works and also hides
        // the more dialog.
        if (show && !ConnectionController.getInstance().isHost())
        {
            ToastMessageManager.showMessage("only attacker can surrender");
        }
        else
        {
            this.surrenderDialog.SetActive(show);
            this.moreDialog.SetActive(false);
        }
    }

    public void surrenderPressed()
    {
        // The dialog is closed before the hand-off. MainGameController.instance must be a
        // SkirmishGameController, or the cast throws.
        surrenderDialog.SetActive(false);
        ((SkirmishGameController)MainGameController.instance).surrender();
    }

    public void showNextTurnCoins(int coins)
    {
        // Zero hides the whole coin group, and nothing in this class shows it again, so a later
        // non-zero amount only changes the text.
        if (coins == 0)
        {
            (nextTurnCoins.transform.parent).gameObject.SetActive(false);
        }
        else
        {
            nextTurnCoins.text = "+" + coins;
        }
    }
    public void showPlayerCards()
    {
        gameInfoPanel.showPreview();
        showExitButton(false);
        showMoreButton(false);
    }

    public void showSynchronizingPanel(bool show = true)
    {
        synchronizingPanel.SetActive(show);
    }

    public void setPlayMode()
    {
        waitingPanel.gameObject.SetActive(false);
        skirmishTimer.hide(false);
    }

    public void showWaitingForOtherPlayerSelection()
    {
        waitingPanel.GetComponent<Animator>().SetBool("waiting", true);
    }

    public void showTrainingCompleted(bool won)
    {
        //disable all
        showMoreButton(false);
        showSkirmishTopPanel(false);
        showExitButton(false);
        trainingCompleted.show(won);
    }

    public void exitPressed()
    {
        exited = true;
        MainGameController.instance.Exit(GameResult.DEFEAT);
    }

    public void showMore()
    {
        this.moreDialog.SetActive(true);
        this.moreDialogText.text = "playing against:\n" + ConnectionController.getInstance().getCoplayer().getNickname();
        if (!ConnectionController.getInstance().isHost())
        {
            this.surrenderButtonImage.material = grayscale;
        }
    }

    public void exitToMenu()
    {
        // The null check lets the return to the menu still run when no ConnectionController
        // exists.
        if (ConnectionController.getInstance() != null)
        {
            ConnectionController.getInstance().exit();
        }
        MainGameController.instance.Exit(GameResult.MENU_RETURN);
    }

    public void showSkirmishTime(float time)
    {
        // The time is cut to whole seconds, so 59.9 shows as 59.
        skirmishTimer.setTimer(new TimeSpan(0, 0, (int)time));
    }

    public void hideTimer()
    {
        skirmishTimer.gameObject.SetActive(false);
    }

    public void showExitButton(Boolean show)
    {
        exitButton.SetActive(show);
    }

    public void showMoreButton(Boolean show)
    {
        moreButton.SetActive(show);
        // Hiding the button also closes the more and surrender dialogs.
        if (!show)
        {
            moreDialog.SetActive(false);
            surrenderDialog.SetActive(false);
        }
    }

    public void hideBuyPanel()
    {
        buyPanel.gameObject.SetActive(false);
    }

    public void showSkirmishResult()
    {
        gameInfoPanel.showFirstRoundResult();
		showSkirmishTopPanel(false);
    }

    public void showTutorialFailed(bool attack)
    {
        if (attack)
        {
            tutorialFailedText.text = "you failed to destroy enemy cloning machine in time.";
        }
        else
        {
            tutorialFailedText.text = "you failed to protect your cloning machine.";
        }
        tutorialFailedPanel.gameObject.SetActive(true);

        // Game time stays paused while the failure panel is shown.
        GameTimeController.instance.pauseTime(true);
    }

    public void showSkirmishTopPanel(Boolean b = true)
    {
        foreach (GameObject o in topPanelGameStatusObjects)
        {
            o.SetActive(b);
        }
        // The timer follows the top panel, shown with it and hidden without it.
        skirmishTimer.hide(!b);
    }

    public void showSkirmishCompleted(SkirmishMatchResult result)
    {
        victoryPanel.SetNShow(result);
    }
}
