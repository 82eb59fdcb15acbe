/*
 * Runs one tutorial stage by attaching handlers to global UI callbacks in Activate and removing
 * the same handlers in Deactivate. Each handler points the player at an element through
 * TutorialManager.StartForce with a delay. Elements handed over by one event, the victory exit and
 * the unit-detail close, are stored for a later event. Upgrading the Sniper ends the stage: it
 * releases, deactivates, increments the saved tutorial stage and points at the stored close
 * element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStage0 : TutorialStage
{
    /// <summary>
    /// Set by OnVictoryScreenShown and read by OnCapsuleCardsShown, so it stays null until a
    /// victory screen event has fired.
    /// </summary>
    private TutorialElement exitTutorialElement;
    /// <summary>
    /// Saved from the unit detail event so the close button can be pointed at once the Sniper
    /// upgrade completes.
    /// </summary>
    private TutorialElement exitUnitDetailTutorialElement;
    
    public override void Activate()
    {
        base.Activate();

        Debug.Log("Activating stage 0");

        // Every subscription here has a matching removal in Deactivate; adding one without the
        // other leaves the handler attached to the global manager after the stage ends.
        GlobalCallbacksManager.Instance.onVictoryScreenShown += OnVictoryScreenShown;
        GlobalCallbacksManager.Instance.onMainMenuOpened += OnMainMenuOpened;
        GlobalCallbacksManager.Instance.onMissionSelectOpened += OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onUnitShownInShop += OnUnitShownInShop;
        GlobalCallbacksManager.Instance.onUnitDetailShown += OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onContainerOpened += OnContainerOpened;
        GlobalCallbacksManager.Instance.onCapsuleCardsShown += OnCapsuleCardsShown;
        GlobalCallbacksManager.Instance.onUnitUpgraded += OnUnitPurchased;

    }

    public override void Deactivate()
    {
        base.Deactivate();

        GlobalCallbacksManager.Instance.onVictoryScreenShown -= OnVictoryScreenShown;
        GlobalCallbacksManager.Instance.onMainMenuOpened -= OnMainMenuOpened;
        GlobalCallbacksManager.Instance.onMissionSelectOpened -= OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onUnitShownInShop -= OnUnitShownInShop;
        GlobalCallbacksManager.Instance.onUnitDetailShown -= OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onContainerOpened -= OnContainerOpened;
        GlobalCallbacksManager.Instance.onCapsuleCardsShown -= OnCapsuleCardsShown;
        GlobalCallbacksManager.Instance.onUnitUpgraded -= OnUnitPurchased;
    }

    private void OnVictoryScreenShown(TutorialElement exit, TutorialElement collect)
    {
        exitTutorialElement = exit;
        // The collect element is pointed at first, with a 3 second delay; the exit element waits
        // until the capsule cards appear.
        TutorialManager.Instance.StartForce(collect, null, 3f);
    }

    private void OnContainerOpened()
    {
        TutorialArrow.Instance.Hide();
    }

    private void OnCapsuleCardsShown()
    {
        // Uses the exit element stored by the victory screen event.
        TutorialManager.Instance.StartForce(exitTutorialElement, null, 1f);
    }

    private void OnMainMenuOpened(GameObject pve, GameObject pvp)
    {
        // The PvE button is forced only after the Prolog mission is completed; otherwise the menu
        // opens without a pointer.
        if (Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog))
        {
            TutorialManager.Instance.StartForce(pve.GetComponent<TutorialElement>(), null, 1f);
        }
    }

    private void OnMissionSelectOpened()
    {
        TutorialManager.Instance.StartForce(MissionsSelectNavigator.instance.ShopButtonTutorialElement, null, 1f);
        ToastMessageManager.showMessage("It is time to upgrade your clone army!", null, 2);
    }

    private void OnUnitShownInShop(IUnit type, TutorialElement go)
    {
        if (type.getIUnitId() == (int)UnitType.Sniper)
        {
            // Detaches on the first Sniper shown, so later shop refreshes start no second
            // coroutine; the matching removal in Deactivate is then a harmless no-op.
            GlobalCallbacksManager.Instance.onUnitShownInShop -= OnUnitShownInShop;
            StartCoroutine(WaitForShopToLoad(go));
        }
    }

    private IEnumerator WaitForShopToLoad(TutorialElement go)
    {
        // The shop event can arrive before ShopNavigator.instance is set, so this polls once per
        // frame, because ComponentsToBlock is read from that instance next.
        while (ShopNavigator.instance == null)
            yield return null;
        TutorialManager.Instance.StartForce(go, ShopNavigator.instance.ComponentsToBlock, 1f);
        yield return new WaitForSeconds(1f);
        ToastMessageManager.showMessage("Upgrade your basic clone to make your army stronger!", null, 2);
    }

    private void OnUnitDetailShown(bool shown, IUnit unit, TutorialElement tutElement, TutorialElement closeTutEl)
    {
        exitUnitDetailTutorialElement = closeTutEl;
        TutorialManager.Instance.StartForce(tutElement, null, 1f);
    }

    private void OnUnitPurchased(int unitId)
    {
        if (unitId == (int)UnitType.Sniper)
        {
            // Handlers are removed before the stage number is incremented and the final pointer is
            // started, so later callbacks no longer reach this stage.
            Release();
            Deactivate();
            Singleton<UserProgressManager>.Instance.TutorialStage++;
            TutorialManager.Instance.StartForce(exitUnitDetailTutorialElement, null, 1f);
        }
    }
}
