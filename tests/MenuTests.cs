/*
 * Exercises the main menu and its scheduled notifications headlessly. Each menu test stores a star
 * for build index 6, starts the game and builds a menu navigator from injected fields. It then
 * clicks buttons or calls the transition manager while time advances, and reads the active build
 * index and static navigator state. The notification tests check the ids and delays recorded by
 * LocalNotificationsManager as QuestsManager fills and empties quest slots.
 */
using System;
using System.Linq;
using MobileLocalNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Read fresh on every access, so an assert after waiting sees the scene a transition has since
    /// loaded.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    // Prologue done, so the start stays in the menu scene, which then gets its navigator.
    static MainMenuNavigator StartInMenu()
    {
        // Written before StartGame, so the star is already stored when the game starts.
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(6), 0).setValue(1);
        StartGame();
        var bar = Make<TopBarController>(("backButton", Make<Image>()), ("socialButton", new GameObject()));
        var menu = Make<MainMenuNavigator>(("topBar", bar), ("exitPanel", new GameObject()), ("blueSoldierAnimator", Make<Animator>()),
            ("redSoldierAnimator", Make<Animator>()), ("pveButton", Make<Button>()), ("pvpButton", Make<Button>()), ("userBan", new GameObject()));
        // Two frames let the created components run their start-up before a test drives the
        // navigator.
        Frames(2);
        return menu;
    }

    [Fact]
    public void PvpButtonGoesToLobbyAfterAimAndTransition()
    {
        var menu = StartInMenu();
        ((Button)Get(menu, "pvpButton")).onClick.Invoke();
        // At 0.2 seconds the click's aim and transition are still running, so the menu (index 0)
        // is still active. By 2.2 seconds lobby scene 5 has loaded.
        Seconds(0.2f);
        Assert.Equal(0, Scene);
        Seconds(2);
        Assert.Equal(5, Scene);
    }

    [Fact]
    public void ShopRemembersMenuAndOneTransitionRunsAtATime()
    {
        var menu = StartInMenu();
        ShopNavigator.from = 1;
        menu.GoToShop();
        // Requested while the shop transition is still running. The test expects it to be ignored,
        // leaving scene 2 (the shop) and `from` reset to 0 by GoToShop.
        Singleton<SceneTransitionManager>.Instance.goToScene(5);
        Seconds(2);
        Assert.Equal(2, Scene);
        Assert.Equal(0, ShopNavigator.from);
        bool ran = false;
        // A request for index -1 with a callback: the test expects the callback to run and the
        // active scene to stay 2.
        Singleton<SceneTransitionManager>.Instance.goToScene(-1, () => ran = true);
        Seconds(2);
        Assert.True(ran);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void ButtonLockerLocksUntilRequiredMissionIsDone()
    {
        StartInMenu();
        int clicks = 0;
        Func<ButtonLockType, GameObject> button = type =>
        {
            var go = new GameObject();
            // The object is inactive while the locker's lockType is set, so its start-up on
            // activation already sees the type.
            go.SetActive(false);
            go.AddComponent<Button>().onClick.AddListener(() => clicks++);
            Set(go.AddComponent<ButtonLocker>(), "lockType", type);
            go.SetActive(true);
            return go;
        };
        var prolog = button(ButtonLockType.PROLOG_STAGE);
        var assault = button(ButtonLockType.FIRST_MISSION_STAGE);
        // With a star only on build 6, the prologue button unlocks and the first-mission button
        // stays locked.
        Frames(6);
        Assert.False(prolog.GetComponent<ButtonLocker>().isLocked());
        Assert.True(assault.GetComponent<ButtonLocker>().isLocked());
        assault.GetComponent<Button>().onClick.Invoke();
        // A click on a locked button never reaches the listener, so the count stays 0.
        Assert.Equal(0, clicks);
        prolog.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void StartSchedulesFirstQuestNotificationInAnHour()
    {
        StartGame();
        var notice = Assert.Single(LocalNotificationsManager.Sent, n => n.Id == 27);
        // The lower bound leaves room for the seconds that pass between scheduling and this check.
        Assert.InRange(notice.DelaySeconds, 3590, 3601);
    }

    [Fact]
    public void QuestNotificationFollowsSlotsAndNearQuestCancelsOnlyIt()
    {
        var quests = Singleton<QuestsManager>.Instance;
        for (int i = 0; i < 3; i++) quests.newQuest();
        // With all three slots filled, the last notification is scheduled 23 hours (82800 s) out.
        Assert.Equal(23 * 3600, LocalNotificationsManager.Sent.Last().DelaySeconds);
        quests.questRewardCollected(0);
        // After slot 0's reward is collected, the notification is rescheduled about 20 hours
        // (72000 s) ahead.
        Assert.InRange(LocalNotificationsManager.Sent.Last().DelaySeconds, 71990, 72001);
        var waitStarted = (PersistedProString)Get(quests, "questWaitStarted");
        // Backdates the wait so only 10 minutes of QUEST_INTERVAL remain.
        waitStarted.setValue("" + (DateTime.UtcNow - QuestsManager.QUEST_INTERVAL + TimeSpan.FromMinutes(10)).ToFileTimeUtc());
        LocalNotificationsManager.Sent.Clear();
        LocalNotificationsManager.Cancelled.Clear();
        NotificationsManager.Instance.checkQuestNotif();
        // The near quest cancels notification 27 alone and schedules nothing new.
        Assert.Equal(new[] { 27 }, LocalNotificationsManager.Cancelled);
        Assert.Empty(LocalNotificationsManager.Sent);
    }
}
