/*
 * Tests capsule rolls, payouts, recovery of an interrupted opening and timed slot unlocking.
 * Capsule and Drop build a capsule with a fixed coin amount and drops whose minimum and maximum
 * amounts match, so a roll varies only by its chances, and Roll flattens it into a string such as
 * "coins100 2x5" that one assert can compare. The slot tests wire a CapsuleSlotController to a
 * detail dialog, trigger taps through clicked and the dialog handlers, and move the persisted
 * opening start back to let time pass without waiting. Persisted values, the wallet and singletons
 * such as CapsuleOpeningManager carry state between steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileLocalNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CapsuleTests : ShopSceneTest
{
    static CapsuleType Capsule(int coins, params CapsuleDrop[] drops)
    {
        var capsule = ScriptableObject.CreateInstance<CapsuleType>();
        // Fields are set by name; minCoins and maxCoins get the same value so every roll's coin
        // part equals coins, and capsuleId 9 is the id the first test marks as crashed.
        foreach (var (f, v) in new (string, object)[] { ("capsuleId", 9), ("minCoins", coins), ("maxCoins", coins), ("drops", drops) }) Set(capsule, f, v);
        return capsule;
    }

    static CapsuleDrop Drop(UnityRarity rarity, int amount, int chance, CapsuleDrop alternative = null)
    {
        // Equal minimum and maximum fix the amount; dropChance decides whether this drop lands,
        // and alternativeDrop is rolled in its place when it misses, as the second test shows with
        // chances 0 and 100.
        return new CapsuleDrop { rarity = rarity, clone = true, equipment = true, minAmount = amount, maxAmount = amount, dropChance = chance, alternativeDrop = alternative };
    }

    static string Roll(List<CapsuleFinalDrop> roll)
    {
        // Coin and DNA entries print as coins or dna plus amount, unit entries as unit id, x and
        // amount, kept in roll order and joined by spaces.
        return string.Join(" ", roll.Select(d => d.isCoins ? "coins" + d.amount : d.isDna ? "dna" + d.amount : d.unitId + "x" + d.amount));
    }

    /// <summary>
    /// A sure common drop of 5 plus 100 coins rolls coins first, then 5 cards of unit 2, and moves
    /// the persisted common drop order progress from 0 to 1.
    /// </summary>
    [Fact]
    public void RollTakesTheDropOrderAndPayoutAddsCurrencyAndUnlocksTheUnit()
    {
        var wallet = Wallet(0, 0);
        // Marks capsule 9 as an opening in progress; paying out must set this back to -1 and clear
        // the saved crashed content.
        new PersistedValue(PersistedKey.OPENING_CAPSULE_CRASHED, -1).setValue(9);

        var roll = Capsule(100, Drop(UnityRarity.COMMON, 5, 100)).openCapsule();

        Assert.Equal("coins100 2x5", Roll(roll));
        Assert.Equal(1, Persisted(PersistedKey.UNIT_DROP_ORDER_PROGRESS.setSuffix(0)));
        // SetAllRewards then DealAllRewards pays out: the 100 coins reach the wallet and unit 2
        // ends at level 1 with 5 cards.
        var rewards = new GameObject("Rewards").AddComponent<CapsuleCardRewards>();
        rewards.SetAllRewards(roll);
        rewards.DealAllRewards();
        Assert.Equal(100, wallet.GetCurrentCoins());
        Assert.Equal((1, 5), (Singleton<UserProgressManager>.Instance.getUnitLevel(2), Singleton<UserProgressManager>.Instance.getUnitCards(2)));
        Assert.Equal(-1, Persisted(PersistedKey.OPENING_CAPSULE_CRASHED, -1));
        Assert.Null(new PersistedProString(ContainerOpenedController.CRASHED_CONTAINER_CONTENT_KEY).getValue());
    }

    [Fact]
    public void MissedDropsFallBackSkippedStepsAdvanceAndExhaustedRaritiesDropNothing()
    {
        var common = CapsuleSettings.getSettings().getDropOrder(UnityRarity.COMMON);
        // Replaces the common drop order with two steps; the roll below passes over the first,
        // with skipChance 101, and gives common cards to unit 2 from the second, leaving progress
        // at 2.
        common.drops = new[] { new UnitDrop { skipChance = 101, units = new[] { (UnitType)1 } }, new UnitDrop { skipChance = 1, units = new[] { (UnitType)2 } } };
        // An epic drop of 1 at chance 0 falls back to a sure rare drop of 2, then a common drop of
        // 3 at chance 0 and a common drop of 4 at chance 100.
        var capsule = Capsule(0, Drop(UnityRarity.EPIC, 1, 0, Drop(UnityRarity.RARE, 2, 100)), Drop(UnityRarity.COMMON, 3, 0), Drop(UnityRarity.COMMON, 4, 100));
        // Common counts run from 4, the only sure common drop, to 7 = 3 + 4 if the chance-0 drop
        // also landed; epic runs 0 to 1 since its one drop may miss.
        Assert.Equal(new[] { 4, 7 }, capsule.getMinMaxCardCount(UnityRarity.COMMON));
        Assert.Equal(new[] { 0, 1 }, capsule.getMinMaxCardCount(UnityRarity.EPIC));

        // The missed epic yields its rare fallback of 2 cards for unit 3, the chance-0 common drop
        // yields nothing, and the sure common drop gives unit 2 its 4 cards.
        Assert.Equal("3x2 2x4", Roll(capsule.openCapsule()));
        Assert.Equal(2, Persisted(PersistedKey.UNIT_DROP_ORDER_PROGRESS.setSuffix(0)));

        // With units 1, 2 and 201 at level 9, both common drops land on unit 202 and merge into
        // one entry of 2 + 3 = 5.
        foreach (int id in new[] { 1, 2, 201 }) new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(id), 0).setValue(9);
        Assert.Equal("202x5", Roll(Capsule(0, Drop(UnityRarity.COMMON, 2, 100), Drop(UnityRarity.COMMON, 3, 100)).openCapsule()));
        // Once unit 202 is at level 9 too, the common drop gives nothing and only the 5 coins
        // remain.
        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(202), 0).setValue(9);
        Assert.Equal("coins5", Roll(Capsule(5, Drop(UnityRarity.COMMON, 2, 100)).openCapsule()));
    }

    /// <summary>
    /// A saved roll and crashed capsule id 2 stand for an opening cut short; building the main menu
    /// must reopen that capsule with the same roll.
    /// </summary>
    [Fact]
    public void InterruptedOpeningIsReopenedWithTheSavedRollAtTheNextMenu()
    {
        StartGame();
        new GameObject("Camera").AddComponent<Camera>();
        var wallet = Wallet(0, 0);
        var saved = NewtonJSON.GetJSONString(new List<CapsuleFinalDrop> { new CapsuleFinalDrop { isCoins = true, amount = 777 } });
        new PersistedValue(PersistedKey.OPENING_CAPSULE_CRASHED, -1).setValue(2);
        new PersistedProString(ContainerOpenedController.CRASHED_CONTAINER_CONTENT_KEY).setValue(saved);

        Build<MainMenuNavigator>();
        // Three frames let the menu start and open the container screen before it is looked up.
        Frames(3);

        var opened = UnityEngine.Object.FindObjectOfType<ContainerOpenedController>();
        Assert.NotNull(opened);
        Assert.Equal(2, Singleton<ContainersManager>.Instance.CurrentContainerType.CapsuleId);
        // The saved roll stays stored until payout; only after OnOpened and DealAllRewards do the
        // 777 coins arrive and the crash flag return to -1.
        Assert.Equal(saved, new PersistedProString(ContainerOpenedController.CRASHED_CONTAINER_CONTENT_KEY).getValue());
        opened.OnOpened();
        opened.GetComponentInChildren<CapsuleCardRewards>(true).DealAllRewards();
        Assert.Equal(777, wallet.GetCurrentCoins());
        Assert.Equal(-1, Persisted(PersistedKey.OPENING_CAPSULE_CRASHED, -1));
    }

    /// <summary>
    /// Builds a slot controller wired to the given dialog, with fresh objects for its container,
    /// unlock tip, timer text and name text, plus an Animator on the slot's object.
    /// </summary>
    static CapsuleSlotController Slot(CapsuleDetailDialogController dialog)
    {
        var slot = Make<CapsuleSlotController>(("capsuleDetail", dialog), ("capsuleContainer", new GameObject().AddComponent<RectTransform>()),
            ("unlockTip", new GameObject()), ("timeText", new GameObject().AddComponent<Text>()), ("capsuleName", new GameObject().AddComponent<Text>()));
        slot.gameObject.AddComponent<Animator>();
        return slot;
    }

    [Fact]
    public void TappedSlotUnlocksOnTimerAndCanBePaidToOpenNow()
    {
        BaseTests.Lobby();
        var dialog = Build<CapsuleDetailDialogController>();
        var slot = Slot(dialog);
        var slots = Singleton<CapsuleOpeningManager>.Instance;
        var capsule = CapsuleSettings.getCapsuleType(2);
        // A stored capsule sits in slot 0 as IDLE until its timer is started.
        slots.storeCapsule(capsule);
        Assert.Equal(CapsuleSlotState.IDLE, slots.getSlotState(0));

        Frames(1);
        // The tap opens the dialog for slot 0 and unlockClicked starts the timer; one frame lets
        // the slot refresh its name, container and timer text.
        slot.clicked();
        dialog.unlockClicked();
        Frames(1);

        Assert.Equal(CapsuleSlotState.OPENING, slots.getSlotState(0));
        Assert.False(dialog.gameObject.activeSelf);
        // Starting the timer schedules notification 2267 after 5 hours, matching the 4:59:5x the
        // timer shows just after the start.
        var sent = LocalNotificationsManager.Sent.Last();
        Assert.Equal((2267, 5 * 3600), (sent.Id, sent.DelaySeconds));
        Assert.Equal(("Silver", 1), (((Text)Get(slot, "capsuleName")).text, ((RectTransform)Get(slot, "capsuleContainer")).childCount));
        Assert.Matches("^4:59:5[0-9]$", ((Text)Get(slot, "timeText")).text);
        // Moves the stored start back 176 minutes, leaving 300 - 176 = 124 minutes; the dialog
        // then asks 16 coins, and paying from 20 leaves 4.
        new PersistedProString("sltOpnT2m").setValue("" + DateTime.UtcNow.AddMinutes(-176).ToFileTimeUtc());
        var wallet = Wallet(20, 0);
        slot.clicked();
        Assert.Equal("16", ((Text)Get(dialog, "unlockNowPrice")).text);
        dialog.unlockClicked();
        Assert.Equal(4, wallet.GetCurrentCoins());
        // Paying opens the capsule at once: the slot empties, nothing is opening, notification
        // 2267 is cancelled and the capsule becomes the current container.
        Assert.Equal(CapsuleSlotState.EMPTY, slots.getSlotState(0));
        Assert.False(slots.isOpeningCapsule());
        Assert.Contains(2267, LocalNotificationsManager.Cancelled);
        Assert.Same(capsule, Singleton<ContainersManager>.Instance.CurrentContainerType);
    }

    [Fact]
    public void VideoSpeedUpLeavesTheSmallerHalfNotifiesOnWholeHoursAndFullSlotsDropCapsules()
    {
        // Remote values turn on the video unlock and set the opening time of capsule 3 to 49
        // hours.
        RemoteValues("{\"showVideoCapsuleUnlock\": true, \"capsuleOpenTime3\": 49}");
        BaseTests.Lobby();
        var dialog = Build<CapsuleDetailDialogController>();
        var slot = Slot(dialog);
        var slots = Singleton<CapsuleOpeningManager>.Instance;
        var capsule = CapsuleSettings.getCapsuleType(3);
        // Three capsule 3s fill slots 0 to 2; the capsule 5 stored after them is not in those
        // slots, as the assert shows.
        for (int i = 0; i < 3; i++) slots.storeCapsule(capsule);
        slots.storeCapsule(CapsuleSettings.getCapsuleType(5));
        Assert.Equal(new[] { 3, 3, 3 }, Enumerable.Range(0, 3).Select(i => slots.getStoredCapsule(i).CapsuleId));

        slot.clicked();
        Assert.True(((GameObject)Get(dialog, "unlockButtonVideo")).activeSelf);
        // The video speed-up halves the 49 hours and keeps the smaller half, so 24 hours remain
        // and the notification is set to exactly 24 * 3600 seconds.
        dialog.unlockFasterClicked();
        Frames(2);

        Assert.InRange(slots.getTimespanToOpen().TotalHours, 23.99, 24);
        Assert.Equal(24 * 3600, LocalNotificationsManager.Sent.Last().DelaySeconds);
        // A start 49 hours and 1 second ago is past the opening time, so slot 0 reads OPENED and
        // the next tap opens and empties it.
        new PersistedProString("sltOpnT2m").setValue("" + DateTime.UtcNow.AddHours(-49).AddSeconds(-1).ToFileTimeUtc());
        Assert.Equal(CapsuleSlotState.OPENED, slots.getSlotState(0));
        slot.clicked();
        Assert.Equal(CapsuleSlotState.EMPTY, slots.getSlotState(0));
    }
}
