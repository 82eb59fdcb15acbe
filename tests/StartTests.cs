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
        Boot();
        Seconds(5);
        Assert.True(MainMenuNavigator.banned);
        Assert.False(SetupController.loaded);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(PlayfabManager.Instance.isLoggedIn());
        Assert.Equal(0, Persisted(PersistedKey.GAME_START_COUNT));
        Assert.Null(new PersistedProString("akountdevajsid").getValue());
        // With no device id left, the Google account signs in and brings the ban back.
        Restart();
        Boot();
        Seconds(5);
        Assert.True(MainMenuNavigator.banned);
        Assert.Single(PlayFabTitle.Accounts);
    }

    // What the prologue scene (build index 6) holds: camera, spawn machine (x 10), HUD, the inventor and the
    // machine of the intro (its two clones counted as enemies), a killzone (x 5), the enemy (x 20), the enemies' target list, the shoot
    // warning trigger and the game controller with its mission controllers, tip cards and tap-to-continue prompt.
    static void PrologueScene()
    {
        Make<CameraController>(new[] { typeof(Camera) }, ("rightBound", 200f)).transform.position = new Vector3(30, 0, 0);
        var spawnPlace = new GameObject("SpawnPlace");
        spawnPlace.transform.position = new Vector3(10, 0, 0);
        Make<SpawnMachineController>(new[] { typeof(Animator) }, ("spawnPlace", spawnPlace), ("inventorAnimator", Make<Animator>()));
        Make<PrologUiManager>(new[] { typeof(RectTransform) }, ("completedPanel", CompletedDialog()), ("pausePanel", new GameObject()));
        GameObject Clone() { var c = Make<EnemyUnitController>(new[] { typeof(Animator) }).gameObject; c.SetActive(false); return c; }
        Make<DalvorixPrologController>(new[] { typeof(Animator) }, ("machineAnimator", Make<Animator>()), ("spawnedClone", Clone()), ("spawnedClone2", Clone()));
        var inventor = Make<InventorPrologController>(new[] { typeof(Animator), typeof(UnitRotator), typeof(Rigidbody2D) },
            ("startFleeCameraPosition", 20f), ("jumpPosition", 4f), ("stopPosition", 3f)).gameObject;
        inventor.transform.position = new Vector3(5, 0, 0);
        Make<PrologObjectsController>(("cinematicsObjects", new[] { inventor }), ("gameplayObjects", new[] { Enemy(20) }));
        Killzone(5);
        Make<EnemyTargetsController>();
        // The tip cards and the prompt are prefabs the controller keeps across rounds.
        var tip = new[] { new GameObject("Tip").AddComponent<CardTipController>() };
        var tap = Make<TapToContinue>(("button", Make<Button>())).gameObject;
        UnityEngine.Object.DontDestroyOnLoad(tip[0]);
        UnityEngine.Object.DontDestroyOnLoad(tap);
        Make<PrologGameController>(new[] { typeof(SingleplayerCloningManager), typeof(GameTimeController), typeof(VictoryConditions) },
            ("storyTipCards", tip), ("gameplayTipCards", tip), ("gameplayTip2Cards", tip), ("shootWarningTrigger", Make<IngameTrigger>()),
            ("tapToContinuePrefab", tap));
    }

    static void CloseTips()
    {
        CardTipsController tips = null;
        Assert.True(Headless.RunUntil(() => (tips = UnityEngine.Object.FindObjectOfType<CardTipsController>()) != null, 1800), "tips shown");
        tips.nextCard();
        Assert.True(Headless.RunUntil(() => tips == null, 600), "tips closed");
    }

    [Fact]
    public void PrologueClonesUnitOneEachRoundUntilVictoryRecordsStarAndNextStartStaysInMenu()
    {
        SceneManager.SceneBuilder = i => { if (i == 6) PrologueScene(); };
        StartGame();
        CloseTips(); // the story
        // Intro: the machine clones two enemies, the camera pans left, the inventor flees and starts cloning unit 1.
        CloseTips();
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PlayerCharacter>().getUnitId());
        // After its gameplay tips the game waits for the player to go right; one shot, then into the killzone.
        var controls = BaseUiManager.instance.getUnitControl();
        Assert.True(Headless.RunUntil(() => GameTimeController.instance.isPaused(), 600), "waits for the player to go right");
        controls.goRight(true);
        Seconds(0.2f);
        controls.goRight(false);
        Shoot(controls);
        controls.goLeft(true);
        Assert.True(Headless.RunUntil(() => PrologGameController.getInstance().CurrentRound == 2, 1200), "round 2");
        // Round 2: unit 1 again, the first round replayed by its clone, whose shot and the player's kill the enemy.
        CloseTips();
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PlayerCharacter>().getUnitId());
        TapToContinue tap = null;
        Assert.True(Headless.RunUntil(() => (tap = BaseUiManager.instance.GetComponentInChildren<TapToContinue>()) != null, 600), "tap to continue");
        ((Button)Get(tap, "button")).onClick.Invoke();
        var clone = (CloneController)Get(CloningManager.Instance.getCloneRecords()[0], "clone");
        Assert.True(Headless.RunUntil(() => clone.IsDead, 600), "clone replayed its death");
        Shoot(BaseUiManager.instance.getUnitControl());
        Assert.True(Headless.RunUntil(() => LevelsProgressManager.getStarsAchieved(6) == 1, 600), "prologue won");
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
