/*
 * Guides the player from the shop back to mission select and into the first mission, then through
 * in-game unit selection and cloning, a paused coin hint and the victory rewards.
 * OnUnitAvailableIngame keeps the highest unit id reported so far together with its object.
 * OnUnitSelectionShown points at that object, and OnUnitReadyToClone turns it into unitSelected
 * and resets the tracking. The flags commandoSelected and madeOwnUnitChoice advance across cloning
 * rounds, so forced guidance stops once the Commando has been used. Showing the capsule cards
 * deactivates the stage, increments the tutorial stage and points at the exit stored from the
 * victory screen.
 */
using System.Collections;
using UnityEngine;


public class TutorialStage1 : TutorialStage
{
    /// <summary>
    /// Object of the highest unit id reported since the last reset; while it is null,
    /// OnUnitSelectionShown logs an error and shows no pointer.
    /// </summary>
    private GameObject bestUnitAvailable;
    /// <summary>
    /// Cast from bestUnitAvailableID when a unit is ready to clone, then compared with Commando
    /// when cloning starts.
    /// </summary>
    private UnitType unitSelected;
    private GameObject missionButton;
    /// <summary>
    /// Set by the first cloning that starts with Commando; from then on unit selection only shows a
    /// toast.
    /// </summary>
    private bool commandoSelected;
    /// <summary>
    /// Set on the next cloning after Commando; the cloning after that removes the unit selection
    /// handler.
    /// </summary>
    private bool madeOwnUnitChoice;
    private TutorialElement exitTutorialElement;
    /// <summary>
    /// Starts at -1 so that any reported id of 0 or more replaces it.
    /// </summary>
    private int bestUnitAvailableID = -1;

    public override void Activate()
    {
        base.Activate();

        Debug.Log("Activating stage 1");

        GlobalCallbacksManager.Instance.onUnitDetailShown += OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onMainMenuOpened += OnMainMenuOpened;
        GlobalCallbacksManager.Instance.onShopOpened += OnShopOpened;
        GlobalCallbacksManager.Instance.onFirstMissionShown += OnFirstMissionShown;
        GlobalCallbacksManager.Instance.onMissionSelectOpened += OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onMissionDetailOpened += OnMissionDetailOpened;
        GlobalCallbacksManager.Instance.onMissionResumeOpened += OnMissionResumeOpened;
        GlobalCallbacksManager.Instance.onUnitAvailableIngame += OnUnitAvailableIngame;
        GlobalCallbacksManager.Instance.onUnitSelectionShown += OnUnitSelectionShown;
        GlobalCallbacksManager.Instance.onUnitReadyToClone += OnUnitReadyToClone;
        GlobalCallbacksManager.Instance.onStartCloning += OnStartCloning;
        GlobalCallbacksManager.Instance.onIngameMoneyAdded += OnMoneyAdded;
        GlobalCallbacksManager.Instance.onVictoryScreenShown += OnVictoryScreenShown;
        GlobalCallbacksManager.Instance.onContainerOpened += OnContainerOpened;
        GlobalCallbacksManager.Instance.onCapsuleCardsShown += OnCapsuleCardsShown;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        GlobalCallbacksManager.Instance.onUnitDetailShown -= OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onMainMenuOpened -= OnMainMenuOpened;
        GlobalCallbacksManager.Instance.onShopOpened -= OnShopOpened;
        GlobalCallbacksManager.Instance.onFirstMissionShown -= OnFirstMissionShown;
        GlobalCallbacksManager.Instance.onMissionSelectOpened -= OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onMissionDetailOpened -= OnMissionDetailOpened;
        GlobalCallbacksManager.Instance.onMissionResumeOpened -= OnMissionResumeOpened;
        GlobalCallbacksManager.Instance.onUnitAvailableIngame -= OnUnitAvailableIngame;
        GlobalCallbacksManager.Instance.onUnitSelectionShown -= OnUnitSelectionShown;
        GlobalCallbacksManager.Instance.onUnitReadyToClone -= OnUnitReadyToClone;
        GlobalCallbacksManager.Instance.onStartCloning -= OnStartCloning;
        GlobalCallbacksManager.Instance.onIngameMoneyAdded -= OnMoneyAdded;
        GlobalCallbacksManager.Instance.onVictoryScreenShown -= OnVictoryScreenShown;
        GlobalCallbacksManager.Instance.onContainerOpened -= OnContainerOpened;
        GlobalCallbacksManager.Instance.onCapsuleCardsShown -= OnCapsuleCardsShown;
    }

	private void OnUnitDetailShown(bool shown, IUnit unit, TutorialElement tutElement, TutorialElement closeTutEl)
    {
        // Runs only once: the handler detaches itself, then acts like a shop opening by pointing
        // at the back button.
        GlobalCallbacksManager.Instance.onUnitDetailShown -= OnUnitDetailShown;
        OnShopOpened();
    }

    private void OnMainMenuOpened(GameObject pve, GameObject pvp)
    {
        TutorialManager.Instance.StartForce(pve.GetComponent<TutorialElement>(), null, 1f);
    }

    private void OnShopOpened()
    {
        TutorialManager.Instance.StartForce(TopBarController.Instance.BackButtonTutorialElement, null, 1f);
    }

    private void OnFirstMissionShown(GameObject go)
    {
        missionButton = go;
    }

    private void OnMissionSelectOpened()
    {
        // Relies on OnFirstMissionShown having stored missionButton before mission select opens.
        TutorialManager.Instance.StartForce(missionButton.GetComponent<TutorialElement>(), MissionsSelectNavigator.instance.ComponentsToBlock, 1f);
        ToastMessageManager.showMessage("Now you are ready for another mission!", null, 2);
    }

    private void OnMissionDetailOpened(TutorialElement tutEl)
    {
        TutorialManager.Instance.StartForce(tutEl, null, 1f);
    }

    private void OnMissionResumeOpened()
    {
        TutorialManager.Instance.StartForce(MissionsSelectNavigator.instance.ResumeButtonTutorialElement, null, 1f);
    }

    private void OnUnitAvailableIngame(int unitID, GameObject go)
    {
        Debug.Log("OnUnitAvailableIngame, unitID: " + unitID + ", best available: " + bestUnitAvailableID);
        // Example: reports of 2, 5, then 3 leave id 5 and its object; because the comparison is
        // strict, an equal id keeps the first object.
        if (unitID > bestUnitAvailableID)
        {
            bestUnitAvailableID = unitID;
            bestUnitAvailable = go;
        }
    }

    private void OnUnitSelectionShown()
    {
        Debug.Log("OnUnitSelectionShown");
        if (bestUnitAvailable == null)
        {
            Debug.LogError("Could not find any available unit.");
            return;
        }
        if (commandoSelected)
        {
            ToastMessageManager.showMessage("The choice is yours now.", null, 2f);
            return;
        }
        TutorialManager.Instance.StartForce(bestUnitAvailable.GetComponent<TutorialElement>(), null, 1f);
    }

    private void OnUnitReadyToClone(GameObject go)
    {
        bestUnitAvailable = null;
        // Takes the tracked highest id as the chosen unit; with no report since the last reset,
        // this casts -1.
        unitSelected = (UnitType)bestUnitAvailableID; 
        // Reset so that the next selection round is rebuilt from fresh reports.
        bestUnitAvailableID = -1;
        TutorialManager.Instance.StartForce(go.GetComponent<TutorialElement>(), null, 1f);
    }

    private void OnStartCloning()
    {
        // Trace: the first cloning with Commando sets commandoSelected and stops ready-to-clone
        // pointers; the next cloning sets madeOwnUnitChoice; the one after removes the selection
        // handler. Clonings of other units before Commando change no flag.
        if(commandoSelected && madeOwnUnitChoice)
        {
            GlobalCallbacksManager.Instance.onUnitSelectionShown -= OnUnitSelectionShown;
        }
        else if (commandoSelected)
        {
            madeOwnUnitChoice = true;
        }
        else if(unitSelected == UnitType.Commando)
        {
            Debug.Log("CG, Commando Used!");
            commandoSelected = true;
            GlobalCallbacksManager.Instance.onUnitReadyToClone -= OnUnitReadyToClone;
        }
        // Runs on every branch, so guidance is released and the arrow hidden each time cloning
        // starts.
        Release();
        TutorialArrow.Instance.Hide();
    }

    private void OnMoneyAdded()
    {
        StartCoroutine(MoneyTutorial());
        // One-shot: only the first in-game coin gain triggers the hint.
        GlobalCallbacksManager.Instance.onIngameMoneyAdded -= OnMoneyAdded;
    }

    private void OnMoneyTutorialEnded()
    {
        Debug.Log("OnMoneyTutorialEnded");
        Time.timeScale = 1f;
    }

    private IEnumerator MoneyTutorial()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the 0.3 and 2 second waits still
        // elapse while game time is paused.
        GameTimeController.instance.pauseTime(true);

        yield return new WaitForSecondsRealtime(0.3f);
        ToastMessageManager.showMessage("You get blue coins for every enemy unit you defeat.", null, 1);
        yield return new WaitForSecondsRealtime(2f);
        GameTimeController.instance.pauseTime(false);
    }

    private void OnVictoryScreenShown(TutorialElement exit, TutorialElement collect)
    {
        exitTutorialElement = exit;
        TutorialManager.Instance.StartForce(collect, null, 3f);
    }

    private void OnContainerOpened()
    {
        TutorialArrow.Instance.Hide();
    }

    private void OnCapsuleCardsShown()
    {
        // Deactivates before incrementing the stage; the exit element comes from the victory
        // screen event and is forced after 2 seconds.
        Deactivate();
        Singleton<UserProgressManager>.Instance.TutorialStage++;

        TutorialManager.Instance.StartForce(exitTutorialElement, null, 2f);
    }
}
