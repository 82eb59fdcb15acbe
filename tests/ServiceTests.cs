// Settings, cloud save, server rewards, statistics, analytics and remote config.
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Key of the cloud save entry in the server account's data.
    /// </summary>
    const string SAVE_ID = "2GAME_PROGRESS_SAVE2";

    static PlayFabAccount Me()
    {
        // The server-side account whose id matches the one the client logged in with.
        return PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId());
    }

    static void SetPersisted(PersistedKey key, int value)
    {
        new PersistedValue(key, 0).setValue(value);
    }

    static string Toast()
    {
        // Reads the private "message" Text of the toast manager found in the scene.
        return ((Text)Get(Object.FindObjectOfType<ToastMessageManager>(), "message")).text;
    }

    [Fact]
    public void AudioTogglesPersistAcrossRestart()
    {
        mAudioManager.Instance.setMusicEnabled(false);
        mAudioManager.Instance.setSfxEnabled(false);
        // With both toggles off the listener volume is 0.
        Assert.Equal(0f, AudioListener.volume);
        PlayerPrefs.Save();
        // Saving the prefs and resetting the runtime acts as a restart, so the toggles must come
        // back from prefs.
        Headless.Reset();
        Assert.False(mAudioManager.Instance.isMusicEnabled());
        Assert.False(mAudioManager.Instance.isSfxEnabled());
        mAudioManager.Instance.setSfxEnabled(true);
        // Turning only sfx back on restores volume 1 while music stays off.
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void NicknamePanelSetsNameAndRefusesTakenOnes()
    {
        var input = new GameObject("input").AddComponent<InputField>();
        var button = new GameObject("button").AddComponent<Button>();
        var panel = Make<mNicknamePanelController>(("nicknameInput", input), ("loadingPanel", new GameObject("loading")), ("setButton", button));
        panel.gameObject.AddComponent<Animator>();
        int set = 0;
        panel.initialise(() => set++);

        // before the login the server can't be reached: the panel lets the player try again
        input.text = "Commander";
        // No login has happened yet, so the request fails. One second later the button is enabled
        // again and the input is still shown.
        panel.setNickname();
        Seconds(1);
        Assert.True(button.interactable);
        Assert.True(input.gameObject.activeSelf);

        StartGame();
        PlayFabTitle.Create("other-device").DisplayName = "Taken";
        input.text = "X";
        // A one-letter name leaves the button enabled. A name sent to the server disables the
        // button until the answer arrives.
        panel.setNickname();
        Assert.True(button.interactable);
        // "taken" is refused although the stored name is "Taken", so the check ignores case.
        input.text = "taken";
        panel.setNickname();
        Assert.False(button.interactable);
        Seconds(1);
        Assert.True(button.interactable);
        Assert.Equal("Nickname is already in use by another player", Toast());
        Assert.NotEqual("taken", Me().DisplayName);

        input.text = "Commander";
        panel.setNickname();
        Seconds(1);
        // The success callback ran exactly once, after the one accepted name.
        Assert.Equal(1, set);
        Assert.Equal("Commander", Me().DisplayName);
        Assert.Equal("Commander", PlayfabManager.Instance.getNickname());
    }

    [Fact]
    public void ProgressSavedToTheCloudComesBackOnANewInstallSignedInToTheSameGoogleAccount()
    {
        StartGame();
        string account = PlayfabManager.Instance.getPlayfabId();
        // Stars 1, 2 and 3 on levels 6 to 8, 1300 played time and ten minutes of play meet what
        // the next test shows saving needs.
        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(6), 1);
        SetPersisted(PersistedKey.COINS, 120);
        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(7), 2);
        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(8), 3);
        SetPersisted(PersistedKey.TIME_PLAYED, 1300);
        Seconds(600);
        GameSavingManager.Instance.doSave();
        // The upload is asynchronous, so the test polls the account data for up to 600 frames.
        Assert.True(Headless.RunUntil(() => Me().Data.ContainsKey(SAVE_ID), 600));

        // Deleting every pref and restarting acts as a fresh install. Logging in again must give
        // the same account id, after which progress comes back from the cloud.
        PlayerPrefs.DeleteAll();
        Restart();
        StartGame();
        Assert.Equal(account, PlayfabManager.Instance.getPlayfabId());
        Assert.True(SetupController.loaded);
        Assert.Equal(120, CurrencyManager.Instance.GetCurrentCoins());
        Assert.Equal(2, LevelsProgressManager.getStarsAchieved(7));
        // "savnuto" is set to 1 once a save has been loaded.
        Assert.True(PlayerPrefs.GetInt("savnuto") == 1);
    }

    [Fact]
    public void SavingWaitsForPlayTimeStarsAndTenMinutesAndRecoversOnlyOnce()
    {
        StartGame();
        SetPersisted(PersistedKey.TIME_PLAYED, 1300);
        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(7), 2);
        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(8), 2);
        Seconds(600);
        GameSavingManager.Instance.doSave();
        Seconds(2);
        // Stars only on levels 7 and 8 (2 + 2) are not enough, so nothing is uploaded.
        Assert.False(Me().Data.ContainsKey(SAVE_ID));
        Assert.Equal(0, PlayerPrefs.GetInt("savnuto"));

        SetPersisted(PersistedKey.LEVEL_STARS.setSuffix(9), 1);
        SetPersisted(PersistedKey.COINS, 40);
        // With a star on level 9 added, the save goes through with 40 coins.
        GameSavingManager.Instance.doSave();
        Seconds(2);
        string blob = Me().Data[SAVE_ID].Value;
        SetPersisted(PersistedKey.COINS, 41);
        GameSavingManager.Instance.doSave();
        Seconds(2);
        // A second save two seconds later leaves the stored blob unchanged, even though coins are
        // now 41.
        Assert.Equal(blob, Me().Data[SAVE_ID].Value);

        SetPersisted(PersistedKey.COINS, 0);
        GameSavingManager.Instance.doRecover();
        Seconds(2);
        // Recovering after this session's save does not bring back the 40 coins.
        Assert.Equal(0, CurrencyManager.Instance.GetCurrentCoins());
    }

    [Fact]
    public void StarsAndRatingReachPlayFabStatisticsAndAFirstUpgradeItsAchievement()
    {
        StartGame();
        // StartGame pushes the skirmish rating as the "Skirmish score" statistic. Two frames later
        // the synced flag reads 1.
        Assert.True(Headless.RunUntil(() => Me().Statistics.ContainsKey("Skirmish score"), 600));
        Frames(2);
        Assert.Equal(1, Persisted(PersistedKey.SKIRMISH_RATING_SYNCED));
        LevelsProgressManager.trackLevelCompleted(7, 3, 60f);
        Frames(2);
        Assert.Equal(3, Me().Statistics["Stars achieved"]);
        UserProgressManager.Instance.upgradeUnit(1);
        // Social.Reported records (achievement id, progress). A first unit upgrade reports 100.0.
        Assert.Contains(("YOUR_ACHIEVEMENT_ID_FIRST_UNIT_UPGRADED", 100.0), Social.Reported);
    }

    [Fact]
    public void RemoteDefaultsThenFileValuesApplyAndGameEventsReachAnalytics()
    {
        var remote = RemoteConfigManager.Instance;
        // Before any remote fetch the built-in defaults apply: 30 for a video and 0 for capsule 3.
        Assert.Equal(30, remote.getVideoReward());
        Assert.Equal(0, remote.getCapsulePrice(3));
        RemoteValues("{\"capsulePrice3\": 40}");
        var logged = new List<string>();
        // Log lines are captured only while StartGame runs.
        Application.LogCallback log = (line, trace, type) => logged.Add(line);
        Application.logMessageReceived += log;
        StartGame();
        Application.logMessageReceived -= log;
        Assert.Contains("X87X - GPGS init", logged);
        Assert.Equal(40, remote.getCapsulePrice(3));
        // Capsule 3 now costs 40 from the remote values. The referral reward of 150 is not among
        // those values.
        Assert.Equal(150, remote.getReferralReward());

        // Level 7 finished with 4 stars and then with 3 logs the first-time event once and the
        // completion event twice.
        LevelsProgressManager.trackLevelCompleted(7, 4, 60f);
        LevelsProgressManager.trackLevelCompleted(7, 3, 50f);
        GlobalCallbacksManager.Instance.questRewardCollected();
        // A logged error reaches analytics as an "error" event.
        Debug.LogError("boom");
        var names = FirebaseAnalytics.LoggedEvents.Select(e => e.Name).ToList();
        Assert.Single(names, "mission7CompletedFirstTime");
        Assert.Equal(2, names.Count(n => n == "mission7Completed"));
        Assert.Contains("questRewardCollected", names);
        Assert.Contains("error", names);
    }

    [Fact]
    public void RatingMilestonesAreLoggedOnceEachOnePerMatch()
    {
        StartGame();
        Assert.True(Headless.RunUntil(() => AnalyticsManager.Instance.isFirebaseReady(), 600));
        SetPersisted(PersistedKey.SKIRMISH_RATING, 600);
        var data = new GlobalCallbacksManager.SkirmishMatchResultData(false, SkirmishMatchResult.VICTORY,
            new List<int> { 1 }, new List<int>(), new CloneBase(new int[5], 1, 1), 90f);
        AnalyticsManager.Instance.multiplayerMatchEnded(data);
        // From rating 600 each ended match logs at most one new milestone, lowest first. The first
        // call logs only 100.
        Assert.Equal(new[] { "achieved100Rating" }, FirebaseAnalytics.LoggedEvents.Select(e => e.Name).Where(n => n.StartsWith("achieved")));
        for (int i = 0; i < 3; i++) AnalyticsManager.Instance.multiplayerMatchEnded(data);
        // The next three calls add 300 and then 500. The last call adds nothing, since no
        // milestone up to 600 is left, yet "mpResult" is logged all four times.
        Assert.Equal(new[] { "achieved100Rating", "achieved300Rating", "achieved500Rating" },
            FirebaseAnalytics.LoggedEvents.Select(e => e.Name).Where(n => n.StartsWith("achieved")));
        Assert.Equal(4, FirebaseAnalytics.LoggedEvents.Count(e => e.Name == "mpResult"));
        Assert.Equal("600", FirebaseAnalytics.UserProperties["ratingN"]);
    }
}
