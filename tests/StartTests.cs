using System;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    static void SetStars(int level, int stars)
    {
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(level), 0).setValue(stars);
    }

    [Fact]
    public void FirstStartLogsInThroughGoogleLinksNewDeviceIdAndLoadsPrologue()
    {
        StartGame();
        string id = new PersistedProString("akountdevajsid").getValue();
        Assert.StartsWith("a", id);
        foreach (char c in "@#&$") Assert.Contains(c, id);
        var account = Assert.Single(PlayFabTitle.Accounts).Value;
        Assert.Equal(GooglePlayGames.PlayGamesPlatform.LocalPlayerId, account.GooglePlayerId);
        Assert.Equal(id, account.CustomIds[0]);
        Assert.True(PlayfabManager.Instance.isLoggedIn());
        Assert.Equal(1, Persisted(PersistedKey.GAME_START_COUNT));
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BannedAccountStopsNextStartAndWipesPrefs()
    {
        StartGame();
        foreach (var account in PlayFabTitle.Accounts.Values) account.Banned = true;
        Restart();
        new GameObject("Starter").AddComponent<Starter>();
        new GameObject("SetupController").AddComponent<SetupController>();
        Seconds(5);
        Assert.True(MainMenuNavigator.banned);
        Assert.False(SetupController.loaded);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(PlayfabManager.Instance.isLoggedIn());
        Assert.Equal(0, Persisted(PersistedKey.GAME_START_COUNT));
        Assert.Null(new PersistedProString("akountdevajsid").getValue());
        // With no device id left, the Google account signs in and brings the ban back.
        Restart();
        new GameObject("Starter").AddComponent<Starter>();
        new GameObject("SetupController").AddComponent<SetupController>();
        Seconds(5);
        Assert.True(MainMenuNavigator.banned);
        Assert.Single(PlayFabTitle.Accounts);
    }

    [Fact]
    public void PrologueCompletionRecordsStarAndNextStartStaysInMenu()
    {
        StartGame();
        Make<GameTimeController>().MissionAwake();
        var dialog = Make<MissionCompletedDialogController>(("missionImage", Make<Image>()), ("missionName", Make<Text>()),
            ("clonesUsedText", Make<Text>()), ("timeUsedText", Make<Text>()), ("star1", Make<Animator>()), ("star2", Make<Animator>()),
            ("star3", Make<Animator>()), ("reward", new GameObject()), ("bottom", new GameObject()), ("rewardImage", Make<Image>()),
            ("rewardText", Make<Text>()), ("exitTutorialElement", Make<TutorialElement>()), ("collectTutorialElement", Make<TutorialElement>()));
        Make<PrologUiManager>(("completedPanel", dialog)).completed(42.5f, 2);
        Assert.Equal(1, LevelsProgressManager.getStarsAchieved(6));
        Assert.Equal(2, LevelsProgressManager.getClonesRecord(6));
        Restart();
        StartGame();
        Assert.True(SetupController.loaded);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(PlayFabTitle.Accounts);
    }

    [Fact]
    public void StartWithPrologueDoneMovesTutorialToBaseStage()
    {
        SetStars(6, 1);
        StartGame();
        Assert.Equal(3, Singleton<UserProgressManager>.Instance.TutorialStage);
    }

    [Fact]
    public void TutorialStageFollowsProgressOneStepAtATime()
    {
        var progress = Singleton<UserProgressManager>.Instance;
        TutorialManager.Instance.init();
        Assert.Equal(0, progress.TutorialStage);
        // As after a cloud restore: the stage is derived again from the progress now stored.
        Action step = () => TutorialManager.Instance.Restart();
        SetStars(6, 1);
        step();
        Assert.Equal(0, progress.TutorialStage);
        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(1), 0).setValue(2);
        step();
        Assert.Equal(1, progress.TutorialStage);
        SetStars(7, 2);
        step();
        Assert.Equal(2, progress.TutorialStage);
        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(2), 0).setValue(2);
        step();
        Assert.Equal(3, progress.TutorialStage);
        new PersistedValue(PersistedKey.BASE_SLOT_CONTENT.setSuffix(0), 0).setValue(201);
        step();
        Assert.Equal(4, progress.TutorialStage);
        new PersistedValue(PersistedKey.SKIRMISH_RATING, 0).setValue(200);
        step();
        Assert.Equal(5, progress.TutorialStage);
    }
}
