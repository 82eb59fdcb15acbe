/*
 * Event hub for game-wide notifications. Code that notices something calls a lower-case raiser
 * such as baseOpened or questCompleted, which invokes the matching on… event with its arguments
 * passed through unchanged, and listeners subscribe with +=. A raiser runs its handlers
 * synchronously on the caller's thread, in subscription order, and does nothing while the event
 * has no handler. A handler that throws stops the handlers after it, and the exception reaches the
 * raiser's caller. Match ends are the one case with logic: skirmishMatchEnded chooses which of two
 * events to raise from a SkirmishMatchResultData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalCallbacksManager : Singleton<GlobalCallbacksManager>
{
    /// <summary>
    /// Payload handed to onSkirmishRankedEnded. Its fields are public and writable, so a change one
    /// listener makes is seen by every listener after it.
    /// </summary>
    public class SkirmishMatchResultData
    {
        public bool casual;
        public SkirmishMatchResult result;
        public List<int> clonesUsedDefend;
        public List<int> clonesUsedAttack;
        public CloneBase cloneBase;
        public float time;

        /// <summary>
        /// Both lists are stored by reference, not copied, so a caller that changes or clears them
        /// after raising also changes what listeners kept.
        /// </summary>
        public SkirmishMatchResultData(bool casual, SkirmishMatchResult result, List<int> clonesUsedDefend, List<int> clonesUsedAttack, CloneBase cloneBase, float time)
        {
            this.casual = casual;
            this.result = result;
            this.clonesUsedDefend = clonesUsedDefend;
            this.clonesUsedAttack = clonesUsedAttack;
            this.cloneBase = cloneBase;
            this.time = time;
        }
    }

    /// <summary>
    /// Field-like events can be raised only inside this class, so other code goes through the
    /// public raisers below. A handler added twice runs twice, and removing one that was never
    /// added changes nothing. A subscribed handler keeps its target object reachable from this
    /// instance until it is removed with -=.
    /// </summary>
    public event Action onBaseCapsuleDetailHidden;
    public event Action<bool, GameObject> onBaseCapsuleDetailShown;
    public event Action<int, GameObject> onBaseCapsuleShown;
    public event Action<int> onBaseCapsuleUnlock;
    public event Action onBaseLayoutChanged;
    public event Action onBaseOpened;
    public event Action onBaseSkinChanged;
    public event Action<int, int> onBaseSlotContentChanged;
    public event Action<IUnit> onBaseSlotContentDeployed;
    public event Action<GameObject> onBaseSlotContentDetailShown;
    public event Action<SlotGO> onBaseSlotInitialized;
    public event Action onCapsuleCardsShown;
    public event Action<string> onCapsulePurchaseClicked;
    public event Action<string> onCapsulePurchaseUnsuccesful;
    public event Action<string> onCapsulePurchased;
    public event Action<string> onCapsuleUnlockUnsuccesful;
    public event Action onContainerOpened;
    public event Action onContainerOpeningEnded;
    public event Action<GameObject> onFirstMissionShown;
    public event Action onFriendListUpdated;
    public event Action onGoRight;
    public event Action onIngameMoneyAdded;
    public event Action<GameObject, GameObject> onMainMenuOpened;
    public event Action<int, int, int, int> onMissionCompleted;
    public event Action<TutorialElement> onMissionDetailOpened;
    public event Action onMissionResumeOpened;
    public event Action onMissionSelectOpened;
    public event Action<bool> onMultiplayerCloneDied;
    public event Action onMultiplayerEnter;
    public event Action<SkirmishTurnResult, bool, bool> onMultiplayerFirstStageEnded;
    public event Action<SkirmishTurnResult, bool, bool, bool> onMultiplayerSecondStageEnded;
    public event Action onMultiplayerTutorialFinished;
    public event Action<int, int> onMultiplayerUnitSelected;
    public event Action onNewQuest;
    public event Action<string> onQuestCompleted;
    public event Action onQuestRewardCollected;
    public event Action<string> onQuestSkipped;
    public event Action<string> onQuestViewed;
    public event Action onRatingGained;
    public event Action onScenarioEnter;
    public event Action<GameObject> onSecondMissionShown;
    public event Action onShoot;
    public event Action onShopOpened;
    public event Action<BaseEquipmentUnit, GameObject> onShowBaseEquipmentCard;
    public event Action<PlayerUnit, GameObject> onShowBaseUnitCard;
    public event Action<int> onSingleplayerEnemyKilled;
    public event Action<int> onSingleplayerEnemySpawned;
    public event Action<int, List<int>, float> onSingleplayerGameCompleted;
    public event Action onSingleplayerTutorialFinished;
    public event Action<bool, bool> onSkirmishMissionAwake;
    public event Action<SkirmishMatchResultData> onSkirmishRankedEnded;
    public event Action<bool> onSkirmishRoundAwake;
    public event Action onSkirmishStageEnded;
    public event Action<bool> onSkirmishWon;
    public event Action onStartCloning;
    public event Action<int, GameObject> onUnitAvailableIngame;
    public event Action<int, int> onUnitCardGained;
    public event Action<bool, IUnit, TutorialElement, TutorialElement> onUnitDetailShown;
    public event Action<GameObject> onUnitReadyToClone;
    public event Action onUnitSelectionShown;
    public event Action<IUnit, TutorialElement> onUnitShownInShop;
    public event Action<GameObject, GameObject, GameObject> onUnitUISpawned;
    public event Action<int> onUnitUpgraded;
    public event Action<int, int, int> onUnitUpgradedShop;
    public event Action<TutorialElement, TutorialElement> onVictoryScreenShown;

    /// <summary>
    /// The ?. reads the event's delegate once, so a handler removed during the call still runs this
    /// time, and one added during it waits for the next raise.
    /// </summary>
    public void baseCapsuleDetailHidden() { onBaseCapsuleDetailHidden?.Invoke(); }
    public void baseCapsuleDetailShown(bool a, GameObject b) { onBaseCapsuleDetailShown?.Invoke(a, b); }
    public void baseCapsuleShown(int a, GameObject b) { onBaseCapsuleShown?.Invoke(a, b); }
    public void baseCapsuleUnlock(int a) { onBaseCapsuleUnlock?.Invoke(a); }
    public void baseEquipmentDestroyed(UnitType a, bool b) {}
    public void baseLayoutChanged() { onBaseLayoutChanged?.Invoke(); }
    public void baseOpened() { onBaseOpened?.Invoke(); }
    public void baseSkinChanged() { onBaseSkinChanged?.Invoke(); }
    public void baseSlotContentChanged(int a, int b) { onBaseSlotContentChanged?.Invoke(a, b); }
    public void baseSlotContentDeployed(IUnit a) { onBaseSlotContentDeployed?.Invoke(a); }
    public void baseSlotContentDetailShown(GameObject a) { onBaseSlotContentDetailShown?.Invoke(a); }
    public void baseSlotInitialized(SlotGO a) { onBaseSlotInitialized?.Invoke(a); }
    public void capsuleCardsShown() { onCapsuleCardsShown?.Invoke(); }
    public void capsulePurchaseClicked(string a) { onCapsulePurchaseClicked?.Invoke(a); }
    public void capsulePurchaseUnsuccesful(string a) { onCapsulePurchaseUnsuccesful?.Invoke(a); }
    public void capsulePurchased(string a) { onCapsulePurchased?.Invoke(a); }
    public void capsuleUnlockUnsuccesful(string a) { onCapsuleUnlockUnsuccesful?.Invoke(a); }
    public void containerOpened() { onContainerOpened?.Invoke(); }
    public void containerOpeningEnded() { onContainerOpeningEnded?.Invoke(); }
    public void firstMissionShown(GameObject a) { onFirstMissionShown?.Invoke(a); }
    public void friendListUpdated() { onFriendListUpdated?.Invoke(); }
    public void goRight() { onGoRight?.Invoke(); }
    public void ingameMoneyAdded() { onIngameMoneyAdded?.Invoke(); }
    public void lobbyStartedConnecting() {}
    public void mainMenuOpened(GameObject a, GameObject b) { onMainMenuOpened?.Invoke(a, b); }
    public void missionCompleted(int a, int b, int c, int d) { onMissionCompleted?.Invoke(a, b, c, d); }
    public void missionDetailOpened(TutorialElement a) { onMissionDetailOpened?.Invoke(a); }
    public void missionResumeOpened() { onMissionResumeOpened?.Invoke(); }
    public void missionSelectOpened() { onMissionSelectOpened?.Invoke(); }
    public void multiplayerCloneDied(bool a) { onMultiplayerCloneDied?.Invoke(a); }
    public void multiplayerEnter() { onMultiplayerEnter?.Invoke(); }
    public void multiplayerFirstStageEnded(SkirmishTurnResult a, bool b, bool c) { onMultiplayerFirstStageEnded?.Invoke(a, b, c); }
    public void multiplayerSecondStageEnded(SkirmishTurnResult a, bool b, bool c, bool d) { onMultiplayerSecondStageEnded?.Invoke(a, b, c, d); }
    /// <summary>
    /// Starts with a capital letter, unlike most raisers here, as ShopOpened and
    /// SingleplayerTutorialFinished also do, so callers must use these names as written.
    /// </summary>
    public void MultiplayerTutorialFinished() { onMultiplayerTutorialFinished?.Invoke(); }
    public void multiplayerUnitCreated(int a) {}
    public void multiplayerUnitSelected(int a, int b) { onMultiplayerUnitSelected?.Invoke(a, b); }
    public void newQuest(string a) { onNewQuest?.Invoke(); }
    public void questCompleted(string a) { onQuestCompleted?.Invoke(a); }
    public void questPanelOpened() {}
    public void questRewardCollected() { onQuestRewardCollected?.Invoke(); }
    public void questSkipped(string a) { onQuestSkipped?.Invoke(a); }
    public void questViewed(string a) { onQuestViewed?.Invoke(a); }
    public void ratingGained() { onRatingGained?.Invoke(); }
    public void scenarioEnter() { onScenarioEnter?.Invoke(); }
    public void sceneChanged() {}
    public void secondMissionShown(GameObject a) { onSecondMissionShown?.Invoke(a); }
    public void shoot() { onShoot?.Invoke(); }
    public void ShopOpened() { onShopOpened?.Invoke(); }
    public void showBaseEquipmentCard(BaseEquipmentUnit a, GameObject b) { onShowBaseEquipmentCard?.Invoke(a, b); }
    public void showBaseUnitCard(PlayerUnit a, GameObject b) { onShowBaseUnitCard?.Invoke(a, b); }
    public void singleplayerCloneCreated(int a) {}
    public void singleplayerEnemyKilled(int a) { onSingleplayerEnemyKilled?.Invoke(a); }
    public void singleplayerEnemySpawned(int a) { onSingleplayerEnemySpawned?.Invoke(a); }
    /// <summary>
    /// b reaches listeners as the same list object, not a copy.
    /// </summary>
    public void singleplayerGameCompleted(int a, List<int> b, float c) { onSingleplayerGameCompleted?.Invoke(a, b, c); }
    public void singleplayerGameFailed(int a, List<int> b, float c) {}
    public void singleplayerGameStarted(int a) {}
    public void SingleplayerTutorialFinished() { onSingleplayerTutorialFinished?.Invoke(); }
    public void skirmishMissionAwake(bool a, bool b) { onSkirmishMissionAwake?.Invoke(a, b); }
    public void skirmishRoundAwake(bool a) { onSkirmishRoundAwake?.Invoke(a); }
    public void skirmishStageEnded() { onSkirmishStageEnded?.Invoke(); }
    public void unitAvailableIngame(int a, GameObject b) { onUnitAvailableIngame?.Invoke(a, b); }
    public void unitCardGained(int a, int b) { onUnitCardGained?.Invoke(a, b); }
    public void unitDetailShown(bool a, IUnit b, TutorialElement c, TutorialElement d) { onUnitDetailShown?.Invoke(a, b, c, d); }
    public void unitSelectionShown() { onUnitSelectionShown?.Invoke(); }
    public void unitShownInShop(IUnit a, TutorialElement b) { onUnitShownInShop?.Invoke(a, b); }
    public void unitUISpawned(GameObject a, GameObject b, GameObject c) { onUnitUISpawned?.Invoke(a, b, c); }
    public void unitUpgraded(int a) { onUnitUpgraded?.Invoke(a); }
    public void unitUpgradedShop(int a, int b, int c) { onUnitUpgradedShop?.Invoke(a, b, c); }
    public void victoryScreenShown(TutorialElement a, TutorialElement b) { onVictoryScreenShown?.Invoke(a, b); }

    // The only producer of match results: ranked matches feed onSkirmishRankedEnded, victories onSkirmishWon.
    public void skirmishMatchEnded(SkirmishMatchResultData data)
    {
        // Ranked handlers run before victory handlers, so a ranked win raises both, in that order.
        // A casual defeat or draw raises nothing, and null data throws here.
        if (!data.casual)
            onSkirmishRankedEnded?.Invoke(data);
        // Listeners get only the casual flag: true for a casual win, false for a ranked one.
        if (data.result == SkirmishMatchResult.VICTORY)
            onSkirmishWon?.Invoke(data.casual);
    }

    public void startedCloning() { onStartCloning?.Invoke(); }

    /// <summary>
    /// The event name differs from the raiser: unitSelected raises onUnitReadyToClone with the
    /// button object unchanged, just as startedCloning raises onStartCloning.
    /// </summary>
    public void unitSelected(GameObject cloneButton) { onUnitReadyToClone?.Invoke(cloneButton); }
}
