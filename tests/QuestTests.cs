// Quests: slots, timing, tracking and progress storage (the reward path: ViewTests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>
    /// Backdates the persisted wait start by the given hours, stored as a UTC file-time string.
    /// </summary>
    static void WaitStartedHoursAgo(QuestsManager quests, double hours)
    {
        ((PersistedProString)Get(quests, "questWaitStarted")).setValue("" + DateTime.UtcNow.AddHours(-hours).ToFileTimeUtc());
    }

    static string[] Names(QuestsManager quests)
    {
        return quests.getCurrentQuests().Select(q => q.getName()).ToArray();
    }

    /// <summary>
    /// Reports a skirmish victory. The casual flag decides whether a victorious quest counts it.
    /// </summary>
    static void Won(bool casual)
    {
        GlobalCallbacksManager.Instance.skirmishMatchEnded(new GlobalCallbacksManager.SkirmishMatchResultData(
            casual, SkirmishMatchResult.VICTORY, new List<int>(), new List<int>(), new CloneBase(new int[5], 1, 1), 60f));
    }

    [Fact]
    public void FirstQuestComesAfterAnHourAndCountsOnceViewed()
    {
        var quests = QuestsManager.Instance;
        // The first quest wait is one hour.
        Assert.InRange(quests.getTimeForNextQuest().TotalMinutes, 59.9, 60);
        Assert.False(quests.checkForNewQuest());
        WaitStartedHoursAgo(quests, 20);
        Assert.True(quests.checkForNewQuest());
        var quest = Assert.Single(quests.getCurrentQuests());
        Assert.Equal("Stronger army", quest.getName());
        // After a quest is granted, the wait restarts at 20 hours.
        Assert.InRange(quests.getTimeForNextQuest().TotalHours, 19.9, 20);

        GlobalCallbacksManager.Instance.unitUpgraded(1);
        // An upgrade before the quests are viewed adds no progress.
        Assert.Equal(0, Persisted(PersistedKey.QUEST_PROGRESS.setSuffix(0)));
        quests.setQuestsViewed();
        // Viewing the quests turns on tracking for slot 0.
        Assert.Equal(1, Persisted(PersistedKey.QUEST_TRACKING.setSuffix(0)));
        GlobalCallbacksManager.Instance.unitUpgraded(1);
        Assert.Equal(1, Persisted(PersistedKey.QUEST_PROGRESS.setSuffix(0)));
        Assert.True(quest.isCompleted());
    }

    [Fact]
    public void OverdueQuestsCatchUpSkipIneligibleAndRestartTheWait()
    {
        // Build 7 gets two stars before the quests are drawn.
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(7), 0).setValue(2);
        var quests = QuestsManager.Instance;
        WaitStartedHoursAgo(quests, 45);
        Assert.True(quests.checkForNewQuest());
        Assert.True(quests.checkForNewQuest());
        // Forty-five overdue hours grant two quests, not three.
        Assert.False(quests.checkForNewQuest());
        // Fifteen hours are left until the next one.
        Assert.InRange(quests.getTimeForNextQuest().TotalHours, 14.9, 15);
        WaitStartedHoursAgo(quests, 20);
        Assert.True(quests.checkForNewQuest());
        // Three slots are filled in order.
        Assert.Equal(new[] { "Stronger army", "Victorious", "Sniper duty" }, Names(quests));
        Assert.InRange(quests.getTimeForNextQuest().TotalHours, 19.9, 20);

        Assert.True(quests.canChangeQuest());
        WaitStartedHoursAgo(quests, 10);
        quests.questRewardCollected(0);
        // Collecting a reward restarts the 20-hour wait, even though only 10 of the previous wait
        // had passed.
        Assert.InRange(quests.getTimeForNextQuest().TotalHours, 19.9, 20);
        // the panel's index counts filled slots only: 0 is "Victorious", past the emptied first slot
        typeof(QuestsManager).GetMethod("changeQuest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(quests, new object[] { 0 });
        Assert.Equal(new[] { "Climb the ranks", "Sniper duty" }, Names(quests));
        // The quest can be changed only once.
        Assert.False(quests.canChangeQuest());
        quests.questRewardCollected(1);
        Assert.Equal(new[] { "Climb the ranks" }, Names(quests));
        // Index 1 among the filled slots was the quest in slot 2, whose stored quest is cleared to
        // -1.
        Assert.Equal(-1, Persisted(PersistedKey.CURRENT_QUEST.setSuffix(2), -1));
    }

    [Fact]
    public void TrackedProgressSurvivesRestartAndCasualWinsDoNotCount()
    {
        // Setting the stored quest index to 2 makes "Victorious" the next quest drawn.
        new PersistedValue(PersistedKey.CURRENT_QUEST_INDEX, 0).setValue(2);
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(7), 0).setValue(2);
        var quests = QuestsManager.Instance;
        WaitStartedHoursAgo(quests, 20);
        quests.checkForNewQuest();
        Assert.Equal("Victorious", quests.getCurrentQuests()[0].getName());
        quests.setQuestsViewed();
        Won(false);
        // The saved preferences outlive Reset, so the new QuestsManager reloads them.
        PlayerPrefs.Save();
        Headless.Reset();

        quests = QuestsManager.Instance;
        // The non-casual win counted before the restart is still there, and tracking is still on.
        Assert.Equal(1, quests.getCurrentQuests()[0].getCurrentProgress());
        Assert.True(quests.getCurrentQuests()[0].isTracking());
        Won(true);
        Won(false);
        // The casual win is ignored, so two non-casual wins give a progress of 2.
        Assert.Equal(2, Persisted(PersistedKey.QUEST_PROGRESS.setSuffix(0)));
        Assert.False(quests.getCurrentQuests()[0].isCompleted());
    }
}
