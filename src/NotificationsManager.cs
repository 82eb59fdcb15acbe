/*
 * Keeps two local notifications on the device, one for quests and one for capsules, each under its
 * own fixed ID so that a later schedule or cancel targets the same slot. initialise subscribes to
 * the PlayFab login event, wipes notifications already in the panel, and then sets the quest
 * reminder from QuestsManager's state. Every call into the notification plugin is wrapped so that
 * a plugin exception is only logged with its stack trace and never reaches the caller.
 */
using UnityEngine;
using MobileLocalNotifications;
using System;

public class NotificationsManager : Singleton<NotificationsManager> {
    private const int QUEST_ID = 27;
    private const int CAPSULE_ID = 2267;

	public NotificationsManager() {}

    public void initialise() {
        Singleton<PlayfabManager>.Instance.onLoggedIn += playfabLoggedIn;
        clearNotifications();
        checkQuestNotif();
    }

    public void clearNotifications() {
        try {
            global::MobileLocalNotifications.LocalNotificationsManager.ClearLocalNotificationsInPanel();
        } catch (Exception e) {
            Debug.LogError(e.StackTrace);
        }
    }

    private void playfabLoggedIn() {
    }

    public void checkQuestNotif() {
        TimeSpan nextQuestTime = Singleton<QuestsManager>.Instance.getTimeForNextQuest();
        // With three current quests the reminder is set 23 hours out (23 * 3600 = 82800 seconds).
        // Otherwise it follows the next quest time, and when that is 15 minutes or less away the
        // pending reminder is cancelled and shown ones are cleared.
        if (Singleton<QuestsManager>.Instance.getCurrentQuests().Count == 3) {
            scheduleQuestNotification(23 * 3600);
        } else if (nextQuestTime.TotalMinutes > 15) {
            // One second is added to the truncated total: 20 minutes and 0.4 seconds gives 1200 +
            // 1 = 1201 seconds.
            scheduleQuestNotification((int)nextQuestTime.TotalSeconds + 1);
        } else {
            cancelQuestNotification();
            clearNotifications();
        }
    }

    private void scheduleQuestNotification(int seconds) {
        try {
            global::MobileLocalNotifications.LocalNotificationsManager.SendNotification(QUEST_ID, seconds, "Clone Armies", "You have a new quest!", "Clone Armies has a new quest!", string.Empty, string.Empty, false, false, true, new Color32(), string.Empty);
        } catch (Exception e) {
            Debug.LogError(e.StackTrace);
        }
    }

    private void cancelQuestNotification() {
        try {
            global::MobileLocalNotifications.LocalNotificationsManager.CancelLocalNotification(QUEST_ID);
        } catch (Exception e) {
            Debug.LogError(e.StackTrace);
        }
    }

    public void scheduleCapsuleNotification(int minutes, string capsuleName) {
        try {
            // The plugin takes a delay in seconds, so minutes are scaled: 5 minutes becomes 300.
            global::MobileLocalNotifications.LocalNotificationsManager.SendNotification(CAPSULE_ID, 60 * minutes, "Clone Armies", capsuleName + " unlocked!", "Clone Armies capsule unlocked!", string.Empty, string.Empty, false, false, true, new Color32(), string.Empty);
        } catch (Exception e) {
            Debug.LogError(e.StackTrace);
        }
    }

    public void cancelCapsuleNotification() {
        try {
            global::MobileLocalNotifications.LocalNotificationsManager.CancelLocalNotification(CAPSULE_ID);
            // The panel is cleared only if cancelling did not throw, since both calls share one
            // try block.
            clearNotifications();
        } catch (Exception e) {
            Debug.LogError(e.StackTrace);
        }
    }
}
