/*
 * Guides the player to upgrade one common unit, or, when none is affordable, to play the Bladefury
 * mission, and shows in-game hints. On mission select, canUpgradeCommonClone decides between the
 * shop button and the second mission button. The mission button path attaches the mission detail
 * and resume handlers on demand. In the shop, upgradableUnits collects distinct affordable common
 * units below Easter_Bunny: the first gets a forced pointer, and a second releases guidance and
 * asks the player to choose. Any unit upgrade ends the stage by releasing, deactivating,
 * incrementing the tutorial stage and showing a toast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TutorialStage2 : TutorialStage
{
    private TutorialElement exitUnitDetailTutorialElement;
    private GameObject missionButton;
    /// <summary>
    /// Ids of distinct affordable common units seen in the shop during this stage; it is never
    /// cleared, so the count builds up across shop visits.
    /// </summary>
    private List<int> upgradableUnits = new List<int>();

    public override void Activate()
    {
        base.Activate();

        Debug.Log("Activating stage 2");

        GlobalCallbacksManager.Instance.onMissionSelectOpened += OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onUnitShownInShop += OnUnitShownInShop;
        GlobalCallbacksManager.Instance.onUnitDetailShown += OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onUnitUpgraded += OnUnitPurchased;
        GlobalCallbacksManager.Instance.onSecondMissionShown += OnSecondMissionShown;
        GlobalCallbacksManager.Instance.onUnitSelectionShown += OnUnitSelectionShown;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        GlobalCallbacksManager.Instance.onMissionSelectOpened -= OnMissionSelectOpened;
        GlobalCallbacksManager.Instance.onUnitShownInShop -= OnUnitShownInShop;
        GlobalCallbacksManager.Instance.onUnitDetailShown -= OnUnitDetailShown;
        GlobalCallbacksManager.Instance.onUnitUpgraded -= OnUnitPurchased;
        GlobalCallbacksManager.Instance.onSecondMissionShown -= OnSecondMissionShown;
        GlobalCallbacksManager.Instance.onUnitSelectionShown -= OnUnitSelectionShown;
        // The detail and resume handlers are not added in Activate, but OnMissionSelectOpened may
        // have attached them, so they are removed here as well.
        GlobalCallbacksManager.Instance.onMissionDetailOpened -= OnMissionDetailOpened;
        GlobalCallbacksManager.Instance.onMissionResumeOpened -= OnMissionResumeOpened;
    }

    private void OnMissionSelectOpened()
    {
        if(canUpgradeCommonClone())
        {
            TutorialManager.Instance.StartForce(MissionsSelectNavigator.instance.ShopButtonTutorialElement , null, 1f);
        }
        else if(!Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Bladefury))
        {
            // Removing before adding keeps exactly one subscription of each handler across
            // repeated mission-select openings; removing an absent handler is a no-op.
            GlobalCallbacksManager.Instance.onMissionDetailOpened -= OnMissionDetailOpened;
            GlobalCallbacksManager.Instance.onMissionResumeOpened -= OnMissionResumeOpened;
            GlobalCallbacksManager.Instance.onMissionDetailOpened += OnMissionDetailOpened;
            GlobalCallbacksManager.Instance.onMissionResumeOpened += OnMissionResumeOpened;
            // missionButton is the object stored by OnSecondMissionShown.
            TutorialManager.Instance.StartForce(missionButton.GetComponent<TutorialElement>(), MissionsSelectNavigator.instance.ComponentsToBlock, 1f);
        }
    }

    private void OnSecondMissionShown(GameObject go)
    {
        missionButton = go;
    }

    private void OnMissionDetailOpened(TutorialElement tutEl)
    {
        // Opening the detail detaches both mission handlers, so resume guidance stays only until a
        // detail has opened.
        GlobalCallbacksManager.Instance.onMissionDetailOpened -= OnMissionDetailOpened;
        GlobalCallbacksManager.Instance.onMissionResumeOpened -= OnMissionResumeOpened;
        TutorialManager.Instance.StartForce(tutEl, null, 1f);
    }

    private void OnMissionResumeOpened()
    {
        TutorialManager.Instance.StartForce(MissionsSelectNavigator.instance.ResumeButtonTutorialElement, null, 1f);
    }

    private void OnUnitShownInShop(IUnit unit, TutorialElement go)
    {
        // Only common units with ids below Easter_Bunny that the current DNA can upgrade are
        // counted.
        if(unit.getIUnitId() < (int)UnitType.Easter_Bunny && unit.getUnitRarity() == UnityRarity.COMMON)
        {
            if (Singleton<UserProgressManager>.Instance.canUpgradeUnit(unit, Singleton<CurrencyManager>.Instance.GetCurrentDNA()))
            {
                int id = unit.getIUnitId();
                // Repeated shows of the same unit are ignored, so the count below is a count of
                // distinct units.
                if (upgradableUnits.Contains(id))
                    return;
                upgradableUnits.Add(id);
                // Example: a first affordable unit gets a pointer to its tile; a second distinct
                // one releases guidance and shows a toast; a third or later does nothing.
                if (upgradableUnits.Count == 1)
                {
                    StartCoroutine(WaitForShopToLoad(go));
                }
                else if(upgradableUnits.Count == 2)
                {
                    Release();
                    // Also stops WaitForShopToLoad if it is still polling, so the first unit is
                    // not forced after guidance is released.
                    StopAllCoroutines();
                    ToastMessageManager.showMessage("Choose one unit and upgrade it!", null, 4);
                }
            }
        }
    }

    private IEnumerator WaitForShopToLoad(TutorialElement go)
    {
        while (ShopNavigator.instance == null)
            yield return null;
        TutorialManager.Instance.StartForce(go, ShopNavigator.instance.ComponentsToBlock, 1f);
    }
    
    private void OnUnitDetailShown(bool shown, IUnit unit, TutorialElement tutElement, TutorialElement closeTutEl)
    {
        // When the detail is shown and affordable, the upgrade element is pointed at; when it is
        // not affordable, a toast appears and the close element is pointed at; when the detail is
        // hidden, the arrow is hidden and guidance released.
        if(shown)
        {
            if (Singleton<UserProgressManager>.Instance.canUpgradeUnit(unit, Singleton<CurrencyManager>.Instance.GetCurrentDNA()))
            {
                exitUnitDetailTutorialElement = closeTutEl;
                TutorialManager.Instance.StartForce(tutElement, null, 1f);
            }
            else
            {
                ToastMessageManager.showMessage("You cannot upgrade this unit yet.", null, 0f);
                TutorialManager.Instance.StartForce(closeTutEl, null, 1f);
            }
        }
        else
        {
            TutorialArrow.Instance.Hide();
            Release();
        }
    }

    private void OnUnitPurchased(int unitId)
    {
        // Any upgraded unit id ends the stage; no unit is checked here.
        Release();
        Deactivate();
        Singleton<UserProgressManager>.Instance.TutorialStage++;
        ToastMessageManager.showMessage("now you are on your own, good luck!", null, 3f);
    }

    /// <summary>
    /// Returns true at the first common unit upgradable with the DNA read once below; returns false
    /// when none qualifies or the list is empty.
    /// </summary>
    bool canUpgradeCommonClone()
    {
        List<Unit> current = UnitsSettings.getSettings().getUnits();

        int wallet = Singleton<CurrencyManager>.Instance.GetCurrentDNA();
        for (int i = 0; i < current.Count; i++)
        {
            if (current[i].unit.getUnitRarity() == UnityRarity.COMMON)
            {
                if (Singleton<UserProgressManager>.Instance.canUpgradeUnit(current[i].unit, wallet))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnUnitSelectionShown()
    {
        // Both hints apply only after round 2, and having no coins takes precedence over the
        // stronger-clone hint.
        if (MainGameController.instance.CurrentRound > 2 && MoneyManager.instance.getMoney() < 1)
        {
            StartCoroutine(BlueCoinsHint());
        }
        else if (MainGameController.instance.CurrentRound > 2 && CanAffordNextClone())
        {
            ToastMessageManager.showMessage("Too hard? Buy a stronger clone!", null, 2f);
        }
    }

    private IEnumerator BlueCoinsHint()
    {
        ToastMessageManager.showMessage("Kill at least one enemy unit.", null, 2f);
        // The realtime wait keeps the 3 second gap between the two toasts independent of
        // Time.timeScale.
        yield return new WaitForSecondsRealtime(3f);
        ToastMessageManager.showMessage("So that you can use your stronger clones!", null, 2f);
    }
    
    /// <summary>
    /// Only the first unit in settings order whose level is 0 decides the result. Example: with A
    /// at level 1, B at level 0 costing 50, C at level 0 costing 10, and 20 coins, B decides and
    /// the result is false. It is also false when every unit's level is above 0.
    /// </summary>
    bool CanAffordNextClone()
    {
        List<Unit> current = UnitsSettings.getSettings().getUnits();
        for (int i = 0; i < current.Count; i++)
        {
            int index = current[i].unit.UnitId;
            if (Singleton<UserProgressManager>.Instance.getUnitLevel(index) == 0)
            {
                if(MoneyManager.instance.getMoney() >= current[i].unit.getIUnitBluePrice())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }
}
