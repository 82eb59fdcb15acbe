/*
 * Reports achievement progress through Unity's Social API. After the first successful
 * authentication, OnAuthenticated runs LoadAchievements once. That method maps each enum value to
 * a platform achievement id string and subscribes a handler to the matching GlobalCallbacksManager
 * event. Each handler sends either 100 or a count read from the progress managers, together with
 * the mapped id, to Social.ReportProgress.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.GameCenter;

public class CloneAchievements : Singleton<CloneAchievements>
{
    public enum AchievementIDName
    {
        SingleTutorialCompleted,
        MultiTutorialCompleted,
        SingleplayerGameCompleted,
        Skirmish10,
        Skirmish100,
        Skirmish1000,
        FirstUnitUpgraded,
        FirstEpicUnitUnlocked,
        FirstUnitMaxed,
        AllUnitsMaxed
    }

    /// <summary>
    /// Only LoadAchievements fills this map. ReportProgress indexes it, which throws
    /// KeyNotFoundException for any enum value that was never added.
    /// </summary>
    Dictionary<AchievementIDName, string> ACHIEVEMENT_IDS = new Dictionary<AchievementIDName, string>();

    /// <summary>
    /// Lets LoadAchievements run only once. A second run would call Dictionary.Add with keys that
    /// already exist, which throws, and would subscribe every handler again.
    /// </summary>
    bool authenticated;

    public void Init()
    {
    }

    void LoadAchievements()
    {
        ACHIEVEMENT_IDS.Add(AchievementIDName.SingleTutorialCompleted, "YOUR_ACHIEVEMENT_ID_SINGLE_TUTORIAL_COMPLETED");
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerTutorialFinished += () =>
        {
            ReportProgress(AchievementIDName.SingleTutorialCompleted, 100);
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.MultiTutorialCompleted, "YOUR_ACHIEVEMENT_ID_MULTI_TUTORIAL_COMPLETED");
        Singleton<GlobalCallbacksManager>.Instance.onMultiplayerTutorialFinished += () =>
        {
            ReportProgress(AchievementIDName.MultiTutorialCompleted, 100);
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.SingleplayerGameCompleted, "YOUR_ACHIEVEMENT_ID_SINGLEPLAYER_GAME_COMPLETED");
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerGameCompleted += OnSingleplayerGameCompleted;

        ACHIEVEMENT_IDS.Add(AchievementIDName.Skirmish10, "YOUR_ACHIEVEMENT_ID_SKIRMISH_10");
        // The total of skirmish wins is passed directly as the progress value. Three handlers
        // share this event, so one win produces three reports.
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon += (b) =>
        {
            ReportProgress(AchievementIDName.Skirmish10, LevelsProgressManager.getSkirmishWins());
        };


        ACHIEVEMENT_IDS.Add(AchievementIDName.Skirmish100, "YOUR_ACHIEVEMENT_ID_SKIRMISH_100");
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon += (b) =>
        {
            ReportProgress(AchievementIDName.Skirmish100, LevelsProgressManager.getSkirmishWins());
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.Skirmish1000, "YOUR_ACHIEVEMENT_ID_SKIRMISH_1000");
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon += (b) =>
        {
            ReportProgress(AchievementIDName.Skirmish1000, LevelsProgressManager.getSkirmishWins());
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.FirstUnitUpgraded, "YOUR_ACHIEVEMENT_ID_FIRST_UNIT_UPGRADED");
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += (int unitId) =>
        {
            // Reports only when the upgraded unit's level is exactly 2 after the event.
            if (Singleton<UserProgressManager>.Instance.getUnitLevel(unitId) == 2)
            {
                ReportProgress(AchievementIDName.FirstUnitUpgraded, 100);
            }
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.FirstEpicUnitUnlocked, "YOUR_ACHIEVEMENT_ID_FIRST_EPIC_UNIT_UNLOCKED");
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += (int unitId) =>
        {
            // Reports only when the unit is at level 1 after the event and UnitsSettings lists it
            // as EPIC.
            if (Singleton<UserProgressManager>.Instance.getUnitLevel(unitId) == 1 &&
                UnitsSettings.getUnit(unitId).getUnitRarity() == UnityRarity.EPIC)
            {
                ReportProgress(AchievementIDName.FirstEpicUnitUnlocked, 100);
            }
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.FirstUnitMaxed, "YOUR_ACHIEVEMENT_ID_FIRST_UNIT_MAXED");
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += (int unitId) =>
        {
            // Whatever getMaxUnitLevel returns is reported as the progress value on every upgrade.
            int maxLevelCount = Singleton<UserProgressManager>.Instance.getMaxUnitLevel();
            ReportProgress(AchievementIDName.FirstUnitMaxed, maxLevelCount);
        };

        ACHIEVEMENT_IDS.Add(AchievementIDName.AllUnitsMaxed, "YOUR_ACHIEVEMENT_ID_ALL_UNITS_MAXED");
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgraded += (int unitId) =>
        {
            // The count of units upgraded to max level is the progress value, and it is resent on
            // every upgrade.
            ReportProgress(AchievementIDName.AllUnitsMaxed, Singleton<UserProgressManager>.Instance.unitsUpgradedToMaxCount());
        };
    }

    void Start ()
    {
    }

    void OnSingleplayerGameCompleted(int levelId, List<int> objectivesCompleted, float duration)
    {
        Debug.Log("OnSingleplayerGameCompleted Achievement");
        // The number of completed levels becomes the progress value. The level id, objectives and
        // duration are not used.
        int levelsCompleted = LevelsProgressManager.getAllLevelsCompleted();
        ReportProgress(AchievementIDName.SingleplayerGameCompleted, levelsCompleted);
    }

    void ReportProgress(AchievementIDName achievementName, int progress)
    {
        // The int progress widens to the double that Social.ReportProgress takes. The result
        // arrives later in OnProgressReported, which ignores it.
        Social.ReportProgress(ACHIEVEMENT_IDS[achievementName], progress, OnProgressReported);
    }

    void OnProgressReported(bool b)
    {

    }

    public void OnAuthenticated(bool b)
    {
        // Only the first true result loads the achievements; false results and repeat calls do
        // nothing.
        if (b && !authenticated)
        {
            Debug.Log("OnAuthenticated true");
            authenticated = true;
            LoadAchievements();
        }
    }
}
