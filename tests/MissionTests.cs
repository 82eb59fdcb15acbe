/*
 * Drives missions, the sandbox, the showroom and level-progress records headlessly. A scene
 * builder rebuilds each scene's component graph from code when its build index loads. Tests then
 * step frames or run until a condition holds within a frame limit. The helpers assemble the
 * mission HUD, the unit cards and the level cards. They keep GameObjects inactive while fields are
 * set, so each component's start-up sees its fields filled. Results are read from persisted
 * values, LevelsProgressManager records, singleton managers and UI text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionTests : GameTest
{
    /// <summary>
    /// Filled by MissionScene and UnitSelection, so tests can read the clone label, the failure
    /// reason and the card list after the builder runs.
    /// </summary>
    Text starsLabel, failedReason;
    Transform cards;

    /// <summary>
    /// A fresh GameObject named after the component type, holding just that component.
    /// </summary>
    static T Ui<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    /// <summary>
    /// Stores the star count for one build index the same way the game persists it.
    /// </summary>
    static void Stars(int buildIndex, int stars) => new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(buildIndex), 0).setValue(stars);

    static void LoadScene(int index)
    {
        SceneManager.LoadScene(index);
        // One frame lets the loaded scene's objects start before the caller inspects them.
        Frames(1);
    }

    // What a mission scene (build index 7) holds: camera, preview icon, spawn machine, clone counter, HUD with
    // coin counter and unit cards, the enemies' target list, two enemies (x 8 and 12), a killzone left of the spawn place (x 0), and the
    // game controller with its mission controllers.
    void MissionScene()
    {
        Make<CameraController>(new[] { typeof(Camera) }, ("rightBound", 100f));
        Make<LevelPreviewController>(("levelPreviewCoordinates", new float[] { 0, 30 }));
        // The spawn machine also gets its own Animator beside the injected inventor animator.
        Make<SpawnMachineController>(("spawnPlace", new GameObject()), ("inventorAnimator", Ui<Animator>())).gameObject.AddComponent<Animator>();
        starsLabel = Ui<Text>();
        var counter = starsLabel.gameObject.AddComponent<CloneCountTextController>();
        // The counter's star and background objects are set after creation, so they are already
        // present when the counter starts.
        foreach (var f in new[] { "star3", "star2", "back3", "back2" }) Set(counter, f, new GameObject(f));
        failedReason = Ui<Text>();
        Make<UiManager>(("buyPanel", new GameObject()), ("topPanelGameStatusObjects", new GameObject[0]), ("previewPanel", new GameObject()),
            ("deathDialog", Make<DeathDialogController>(("timeout", 1f), ("fillImage", Ui<Image>()))), ("defendingTimer", Ui<DefendMissionTimerController>()),
            ("missionFailedPanel", new GameObject()), ("missionFailedReason", failedReason), ("pauseButton", new GameObject()), ("missionCompletedPanel", CompletedDialog()),
            ("objectivePanel", Ui<Animator>().gameObject));
        var coinImage = Ui<RectTransform>();
        coinImage.SetParent(Ui<Animation>().transform);
        coinImage.gameObject.AddComponent<CoinImageManager>();
        UnitSelection();
        Make<EnemyTargetsController>();
        Enemy(8);
        Enemy(12);
        Killzone(-6);
        // The controllers are added to an inactive object so none of them wakes until
        // SetActive(true), when all its peers exist.
        var game = new GameObject("Game");
        game.SetActive(false);
        game.AddComponent<SingleplayerGameController>();
        game.AddComponent<SingleplayerCloningManager>();
        game.AddComponent<GameTimeController>();
        game.AddComponent<MoneyManager>();
        game.AddComponent<VictoryConditions>();
        game.SetActive(true);
    }

    // The unit selection with its card template.
    void UnitSelection()
    {
        // Card searches the children of this transform, which is also the template card's parent.
        cards = Ui<RectTransform>().transform;
        // rarityCards is three empty sprite slots.
        var card = Make<UnitCardController>(("price", Ui<Text>()), ("img", Ui<Image>()), ("card", Ui<Image>()), ("unitName", Ui<Text>()), ("lvlCard", Ui<Image>()),
            ("lvlText", Ui<Text>()), ("rarityCards", new Sprite[3]));
        card.gameObject.AddComponent<Toggle>();
        card.gameObject.AddComponent<Animator>();
        card.transform.SetParent(cards);
        Make<UnitSelectionController>(("cloneButton", new GameObject()), ("unitCard", card.gameObject), ("headerText", Ui<Text>())).gameObject.AddComponent<Animator>();
    }

    // The card the unit selection made for an owned unit; its toggle is off when the unit is not affordable.
    Toggle Card(int unitId) => cards.Cast<Transform>().Select(t => t.GetComponent<UnitCardController>())
        .Single(c => c.gameObject.activeSelf && ((PlayerUnit)Get(c, "unit")).UnitId == unitId).GetComponent<Toggle>();

    // Taps the unit's card and confirms the clone.
    void Clone(int unitId)
    {
        // A disabled toggle means the unit is not affordable. The message names the unit so a
        // failure shows which one.
        Assert.True(Card(unitId).enabled, "unit " + unitId + " affordable");
        Card(unitId).GetComponent<UnitCardController>().setSelected();
        // Selecting the card and then confirming is what starts the clone.
        Object.FindObjectOfType<UnitSelectionController>().selectionConfirmed();
    }

    /// <summary>
    /// Builds an inactive level card whose named child objects, texts and images fill its fields,
    /// then parents and activates it. The card therefore starts with every field set. A null parent
    /// leaves the card at the root.
    /// </summary>
    static LevelCardController CardTemplate(Transform parent)
    {
        var go = new GameObject("Card");
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        go.AddComponent<Button>();
        var card = go.AddComponent<LevelCardController>();
        GameObject Child(string field)
        {
            var c = new GameObject(field);
            c.transform.SetParent(go.transform, false);
            return c;
        }
        foreach (var f in new[] { "allStars", "activeStar1", "activeStar2", "activeStar3", "inactiveStar1", "inactiveStar2", "inactiveStar3", "saveImage" }) Set(card, f, Child(f));
        foreach (var f in new[] { "levelname", "levelSubtext" }) Set(card, f, Child(f).AddComponent<Text>());
        foreach (var f in new[] { "cardImage", "lockImage" }) Set(card, f, Child(f).AddComponent<Image>());
        go.transform.SetParent(parent, false);
        go.SetActive(true);
        return card;
    }

    /// <summary>
    /// Uses the same inactive-build pattern. The single card template is made under the controller,
    /// and the double and empty card fields get bare objects.
    /// </summary>
    static LevelCardsController LevelCards()
    {
        var content = new GameObject("Cards");
        content.SetActive(false);
        content.AddComponent<RectTransform>();
        var cards = content.AddComponent<LevelCardsController>();
        Set(cards, "cardTemplate", CardTemplate(cards.transform).gameObject);
        Set(cards, "doubleCardTemplate", new GameObject());
        Set(cards, "emptyCard", new GameObject());
        content.SetActive(true);
        return cards;
    }

    /// <summary>
    /// A card counts as locked when its allStars object is inactive.
    /// </summary>
    static bool Locked(LevelCardController card) => !((GameObject)Get(card, "allStars")).activeSelf;

    [Fact]
    public void MissionSelectLocksCardsByTotalStarsAndScrollsToLatestCompletedMission()
    {
        // One star each on builds 6 and 7 gives two stars in total.
        Stars(6, 1);
        Stars(7, 1);
        LoadScene(1);
        var cards = LevelCards();
        Frames(1);
        var list = (List<LevelCardController>)Get(cards, "cards");
        // One card per build index from 6 to 36.
        Assert.Equal(Enumerable.Range(6, 31), list.Select(c => c.getLevel().level.buildIndex));
        // Cards are spaced 300 apart, so the card for build 7 (index 1) sits at x 300.
        for (int i = 0; i < list.Count; i++) list[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(300 * i, 0);
        // With two stars, only the first three cards (indices 0 to 2) are unlocked.
        Assert.Equal(list.Select((c, i) => i > 2), list.Select(Locked));

        var lockedDialog = Make<MissionLockedDialogController>(("starsLeft", Ui<Text>()));
        lockedDialog.gameObject.SetActive(false);
        Make<MissionsSelectNavigator>(("topBar", Make<TopBarController>()), ("shopButton", Ui<Button>()), ("continueButton", Ui<Button>()),
            ("levelCards", cards), ("missionLockedDialog", lockedDialog));
        Frames(2);
        // latest completed is the second card (build index 7): centred at -300 + 1920/2 * 720/1080
        Assert.Equal(340f, cards.GetComponent<RectTransform>().anchoredPosition.x, 3);

        list[3].clicked();
        Assert.True(lockedDialog.gameObject.activeSelf);
        // The locked dialog reports one star still missing for the fourth card.
        Assert.Equal("1", ((Text)Get(lockedDialog, "starsLeft")).text);

        PlayerPrefs.SetInt("unlockedall", 111);
        // With the unlockedall preference set to 111, a new card set up for the same level is no
        // longer locked.
        Assert.False(Locked(CardTemplate(cards.transform).setup(list[3].getLevel(), 4)));
    }

    [Fact]
    public void StarTotalsAreCappedPerLevelAndOnlyPrologueIsClickableBeforeAnyStar()
    {
        PlayerPrefs.SetInt("unlockedall", 111);
        var levels = LevelsSettings.getSettings().getLevels();
        var prologue = CardTemplate(null).setup(levels[0], 1);
        var assault = CardTemplate(null).setup(levels[1], 2);
        Assert.True(prologue.GetComponent<Button>().interactable);
        // Even with the preference set, only the prologue is clickable while no star is stored.
        Assert.False(assault.GetComponent<Button>().interactable);
        Stars(6, 2);
        Stars(7, 5);
        Stars(8, 2);
        // Each level's stored stars are capped before summing. The 2 on build 6 counts 1, the 5 on
        // build 7 counts 3, and the 2 on build 8 counts 2, for a total of 6.
        Assert.Equal(1 + 3 + 2, LevelsProgressManager.getAllStarsAchieved());
    }

    [Fact]
    public void MissionRoundsCountClonesShowStarsReplayRecordsAndEndOnLastClone()
    {
        // The builder makes the mission scene for whatever index loads.
        SceneManager.SceneBuilder = i => MissionScene();
        SceneManager.LoadScene(7);
        // The labels show the clone count against the next star threshold: 3, then 5, then 8.
        // Round c+2 shows labels[c], so round 2 reads 1/3.
        string[] labels = { "1/3", "2/3", "3/3", "4/5", "5/5", "6/8", "7/8", "8/8" };
        for (int c = 0; c < labels.Length; c++)
        {
            // Waits up to 600 frames for round c+2 to start.
            Assert.True(Headless.RunUntil(() => SingleplayerGameController.getInstance()?.CurrentRound == c + 2, 600), "round " + (c + 2));
            var game = SingleplayerGameController.getInstance();
            Assert.Equal(labels[c], starsLabel.text);
            Assert.Equal(c, CloningManager.Instance.getCloneCount());
            if (c == 0) MoneyManager.instance.addMoney(150);
            game.OnUnitSelected(1);
            // Money is still 150 after selecting unit 1, so that selection spends nothing.
            Assert.Equal(150, MoneyManager.instance.getMoney());
            // Gives the current recording two positions: x 1 at 0.1 s and x 2 at 0.2 s.
            CloningManager.Instance.createRecording(1, Vector3.zero);
            CloningManager.Instance.addRecordToCurrent(new UnitPositionRecord(0.1f, 1, 0));
            CloningManager.Instance.addRecordToCurrent(new UnitPositionRecord(0.2f, 2, 0));
            if (c == 1)
            {
                // By the second loop pass, the 150 coins have also been saved as blue coins.
                Assert.Equal(150, Persisted(PersistedKey.SAVED_BLU_COINS));
                Headless.RunUntil(() => GameTimeController.instance.getCurrentRoundTime() >= 0.15f, 100);
                var clone = (CloneController)Get(CloningManager.Instance.getCloneRecords()[0], "clone");
                // Halfway between the two records (0.15 s), the replaying clone is still at the
                // first record's x.
                Assert.Equal(1f, clone.transform.position.x);
                Headless.RunUntil(() => GameTimeController.instance.getCurrentRoundTime() >= 0.25f, 100);
                Assert.Equal(2f, clone.transform.position.x);
            }
            // The death ends the round. After the eighth, the clones are used up.
            game.OnLocalPlayerDied();
        }
        Assert.Equal("You have used all of your clones!", failedReason.text);
        // Running out of clones leaves no saved state for build 7.
        Assert.False(GameSavingManager.Instance.hasSave(7));
    }

    static UnitUIManager Controls()
    {
        UnitUIManager controls = null;
        // Waits up to 600 frames for the spawned unit's controls to appear, then hands them back.
        Assert.True(Headless.RunUntil(() => (controls = BaseUiManager.instance.getUnitControl()) != null, 600), "unit spawned");
        return controls;
    }

    [Fact]
    public void MissionIsWonWithUnitsBoughtFromKillIncomeWhileClonesReplayTheirKills()
    {
        Stars(6, 1);
        // Level 1 for unit 2 owns the Commando, so its card exists for Card(2) to find.
        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(2), 0).setValue(1);
        StartGame();
        SceneManager.SceneBuilder = i => { if (i == 7) MissionScene(); };
        Singleton<SceneTransitionManager>.Instance.goToScene(7);
        // Goes through the transition manager, so the run waits up to 1200 frames for round 2.
        Assert.True(Headless.RunUntil(() => SingleplayerGameController.getInstance()?.CurrentRound == 2, 1200));
        // No blue coins yet: only the basic unit can be cloned. Two sniper shots kill the first enemy, whose
        // coin pays its reward when it reaches the counter; then the unit runs into the killzone.
        Assert.False(Card(2).enabled);
        Clone(1);
        var controls = Controls();
        Shoot(controls);
        Shoot(controls);
        Assert.True(Headless.RunUntil(() => Object.FindObjectOfType<DroppedCoinController>() != null, 120), "coin dropped");
        // Dropping the coin does not pay yet; the money only arrives when the coin reaches the
        // counter.
        Assert.Equal(0, MoneyManager.instance.getMoney());
        Assert.True(Headless.RunUntil(() => MoneyManager.instance.getMoney() == 150, 300), "coin collected");
        // Running left into the killzone ends the round.
        controls.goLeft(true);
        Assert.True(Headless.RunUntil(() => SingleplayerGameController.getInstance().CurrentRound == 3, 1200), "next round");
        // The kill income buys the Commando; the clone replays the first round's kill, paying again.
        Clone(2);
        // Cloning the Commando spends all 150 coins.
        Assert.Equal(0, MoneyManager.instance.getMoney());
        Assert.True(Headless.RunUntil(() => MoneyManager.instance.getMoney() == 150, 600), "clone's kill paid");
        controls = Controls();
        Shoot(controls);
        Shoot(controls);
        // Both enemies are dead with two clones used, which gives three stars for build 7.
        Assert.True(Headless.RunUntil(() => LevelsProgressManager.getStarsAchieved(7) == 3, 600), "mission won");
        Assert.Equal(2, LevelsProgressManager.getClonesRecord(7));
    }

    [Fact]
    public void MissionStateSavedMidMissionIsResumedFromTheFile()
    {
        // Unit 3 spawns at 1.5 s at (2, 4, 0) with one position record. Unit 2 spawns at 0.5 s
        // with none.
        var first = new UnitMovementsRecord(3, 1.5f, new Vector3(2, 4, 0));
        first.addRecord(new UnitPositionRecord(0.1f, 1, 2));
        var records = new List<UnitMovementsRecord> { first, new UnitMovementsRecord(2, 0.5f, Vector3.zero) };
        GameSavingManager.Instance.saveMissionState(7, records);
        new PersistedValue(PersistedKey.SAVED_BLU_COINS, 0).setValue(120);
        Assert.True(GameSavingManager.Instance.hasSave(7));
        // The save belongs to build 7 only.
        Assert.False(GameSavingManager.Instance.hasSave(8));

        SceneManager.SceneBuilder = i => MissionScene();
        LoadScene(7);
        var game = SingleplayerGameController.getInstance();
        Assert.Equal(4, game.CurrentRound); // as when played on: round 2 is the first with no clone
        Assert.True(game.previewShown);
        // Two saved clones put the game on round 4, and round 4 shows labels[2], 3/3.
        Assert.Equal("3/3", starsLabel.text);
        // The persisted blue coins become the resumed money.
        Assert.Equal(120, MoneyManager.instance.getMoney());
        var loaded = CloningManager.Instance.getCloneRecords();
        // The records are rebuilt from the file, not handed back as the same list.
        Assert.NotSame(records, loaded);
        Assert.Equal(new[] { 3, 2 }, loaded.Select(r => r.getUnitId()));
        Assert.Equal(1.5f, loaded[0].getSpawnTime());
        Assert.Equal(new Vector3(2, 4, 0), loaded[0].getSpawnPosition());
        Assert.Equal(0.1f, loaded[0].getCurrentRecord().getTime());

        GameSavingManager.Instance.deleteSave();
        Assert.False(GameSavingManager.Instance.hasSave(7));
    }

    [Fact]
    public void MissionCompletedDialogRecordsStarsClonesAndTimeAndOffersFirstReward()
    {
        LoadScene(7);
        // Only scene 7 is loaded here, with no builder, so the time controller is made by hand.
        GameTimeController.instance = Make<GameTimeController>();
        var completed = new List<int>();
        GlobalCallbacksManager.Instance.onMissionCompleted += (prev, stars, id, clones) => completed.AddRange(new[] { prev, stars, id, clones });
        var stars = new[] { Ui<Animator>(), Ui<Animator>(), Ui<Animator>() };
        var clonesText = Ui<Text>();
        var reward = new GameObject("Reward");
        reward.SetActive(false);
        var dialog = Make<MissionCompletedDialogController>(("missionImage", Ui<Image>()), ("missionName", Ui<Text>()), ("clonesUsedText", clonesText),
            ("timeUsedText", Ui<Text>()), ("star1", stars[0]), ("star2", stars[1]), ("star3", stars[2]), ("reward", reward),
            ("bottom", new GameObject("Bottom")), ("rewardImage", Ui<Image>()), ("rewardText", Ui<Text>()));

        // A finish in 65.7 s with 4 clones.
        dialog.setup(65.7f, 4);
        // Two seconds let the dialog's star and reward steps run.
        Seconds(2);
        Assert.Equal(2, LevelsProgressManager.getStarsAchieved(7));
        Assert.Equal(4, LevelsProgressManager.getClonesRecord(7));
        // The time record is stored in whole seconds, so 65.7 becomes 65.
        Assert.Equal(65, LevelsProgressManager.getTimeRecord(7));
        // The callback receives the previous stars 0, the new stars 2, build 7 and 4 clones.
        Assert.Equal(new[] { 0, 2, 7, 4 }, completed);
        Assert.Equal("4", clonesText.text);
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.GetBool("active")));
        // The reward shows because this is the level's first completion.
        Assert.True(reward.activeSelf);
    }

    [Fact]
    public void ReplaysOnlyRaiseStarsAndReplaceRecordsWithFewerClonesOrSameClonesFaster()
    {
        LevelsProgressManager.trackLevelCompleted(7, 4, 65.7f);
        // The same clone count in less time (60.2 s) replaces the time record, stored as 60. The
        // slower 61 s run then changes nothing.
        LevelsProgressManager.trackLevelCompleted(7, 4, 60.2f);
        LevelsProgressManager.trackLevelCompleted(7, 4, 61f);
        Assert.Equal((2, 4, 60), (LevelsProgressManager.getStarsAchieved(7), LevelsProgressManager.getClonesRecord(7), LevelsProgressManager.getTimeRecord(7)));
        // More clones leave every record unchanged, even with a faster time.
        LevelsProgressManager.trackLevelCompleted(7, 9, 10f);
        Assert.Equal((2, 4, 60), (LevelsProgressManager.getStarsAchieved(7), LevelsProgressManager.getClonesRecord(7), LevelsProgressManager.getTimeRecord(7)));
        // Fewer clones raise the stars to 3 and replace both records, although 70 s is slower.
        LevelsProgressManager.trackLevelCompleted(7, 3, 70f);
        Assert.Equal((3, 3, 70), (LevelsProgressManager.getStarsAchieved(7), LevelsProgressManager.getClonesRecord(7), LevelsProgressManager.getTimeRecord(7)));
        LevelsProgressManager.trackLevelCompleted(6, 9, 5f);
        // Nine clones on build 6 still give 1 star.
        Assert.Equal(1, LevelsProgressManager.getStarsAchieved(6));
    }

    // What the sandbox (build index 4) holds: camera, spawn machine (x 0), clone counter, HUD with options, coin counter and
    // unit selection, the enemies' target list, and the game controller with its mission controllers and the generator,
    // whose chunk prefab (placed at x 0, y -4.82) has two enemy slots: a Sniper 8 ahead at the spawn place's ground
    // (an enemy's centre is raised by the unit's height, 1.5) and a Commando out of sight.
    void SandboxScene()
    {
        // A prefab chunk 100 long, holding one enemy slot per unit type at the given x.
        var chunk = Headless.Prefab(() =>
        {
            var c = Make<SandboxChunkController>(("length", 100f));
            foreach (var (unit, x) in new[] { (UnitType.Sniper, 8f), (UnitType.Commando, 60f) })
            {
                var slot = Make<SandboxEnemySlot>(("unit", unit));
                slot.transform.SetParent(c.transform, false);
                // Local y 3.32 in a chunk placed at y -4.82 puts the slot at world y -1.5. Raising
                // it by the unit height of 1.5 brings the enemy centre to 0.
                slot.transform.localPosition = new Vector3(x, 4.82f - 1.5f, 0);
            }
            return c;
        });
        Make<CameraController>(new[] { typeof(Camera) });
        Make<SpawnMachineController>(new[] { typeof(Animator) }, ("spawnPlace", new GameObject()), ("inventorAnimator", Ui<Animator>()));
        var counter = Ui<Text>().gameObject.AddComponent<CloneCountTextController>();
        foreach (var f in new[] { "threeStarsShadow", "oneStarShadow", "cloneCountShadow", "cloneCountNostarsShadow" }) Set(counter, f, new GameObject(f));
        Set(counter, "starsPanel", Ui<RectTransform>());
        Make<UiManager>(("optionsPanel", new GameObject("Options")), ("optionsMissionNameText", Ui<Text>()), ("defendingTimer", Ui<DefendMissionTimerController>()),
            ("deathDialog", Make<DeathDialogController>(("timeout", 1f), ("fillImage", Ui<Image>()))));
        var coinImage = Ui<RectTransform>();
        coinImage.SetParent(Ui<Animation>().transform);
        coinImage.gameObject.AddComponent<CoinImageManager>();
        UnitSelection();
        Make<EnemyTargetsController>();
        // The generator's object also carries the sandbox game controller, cloning manager, time
        // controller and money manager. Both stages use the same chunk.
        Make<SandboxGenerator>(new[] { typeof(SandboxGameController), typeof(SingleplayerCloningManager), typeof(GameTimeController), typeof(MoneyManager) },
            ("firstStageChunkPrefabs", new[] { chunk }), ("secondStageChunkPrefabs", new[] { chunk }));
    }

    [Fact]
    public void SandboxUnlocksAt58StarsAndItsChunkSlotsSpawnEnemiesThatShootAndPayWhenShotDown()
    {
        Stars(6, 1);
        // Builds 7 to 24 are 18 levels at 3 stars each (54). With 1 on build 6 and 2 on build 25,
        // the total is 57.
        for (int i = 7; i < 25; i++) Stars(i, 3);
        Stars(25, 2);
        StartGame();
        Text starsText = Ui<Text>(), kills = Ui<Text>(), clones = Ui<Text>();
        SceneManager.SceneBuilder = i =>
        {
            if (i == 4) SandboxScene();
            if (i != 1) return;
            var detail = Make<mSandboxDetailController>(("lockedObject", new GameObject()), ("unlockedObject", new GameObject()), ("starsToUnlockText", starsText),
                ("starsToUnlockProgress", new GameObject().transform), ("priceText", Ui<Text>()), ("enemiesKilledText", kills), ("clonesCreatedText", clones));
            Make<MissionsSelectNavigator>(("topBar", Make<TopBarController>()), ("shopButton", Ui<Button>()), ("continueButton", Ui<Button>()),
                ("levelCards", LevelCards()), ("sandboxDetailDialog", detail));
        };
        SceneTransitionManager.Instance.goToScene(1);
        Assert.True(Headless.RunUntil(() => MissionsSelectNavigator.instance != null, 600));
        // Two seconds let the transition into scene 1 finish before the sandbox detail is opened.
        Seconds(2);
        MissionsSelectNavigator.instance.showSandbox();
        Assert.Equal("57/58", starsText.text);
        Assert.False(mSandboxDetailController.isSandboxUnlocked());
        // Raising build 25 to 3 stars brings the total to 58, which unlocks the sandbox.
        Stars(25, 3);
        MissionsSelectNavigator.instance.showSandbox();
        Assert.True(mSandboxDetailController.isSandboxUnlocked());
        Assert.Equal(("0", "0"), (kills.text, clones.text));

        MissionsSelectNavigator.instance.goToSandbox();
        // The second enemy's spawn means both chunk slots have been filled.
        Assert.True(Headless.RunUntil(() => GameObject.Find("Enemy2(Clone)") != null, 600), "enemies spawned");
        var enemies = new[] { "Enemy1(Clone)", "Enemy2(Clone)" }.Select(n => GameObject.Find(n).GetComponent<EnemyUnitController>()).ToArray();
        Assert.Equal((1, new Vector3(8, 0, 0)), (enemies[0].getUnitId(), enemies[0].transform.position));
        Assert.Equal((2, new Vector3(60, 0, 0)), (enemies[1].getUnitId(), enemies[1].transform.position));
        // One frame lets the enemy's health counter start before its maxHealth is read.
        Frames(1);
        // The enemy's maximum health is unit 1's health at the enemies' level.
        Assert.Equal((float)UnitsSettings.getUnit(1).getHealth(MainGameController.instance.getEnemiesLevel()), Get(enemies[0].GetComponent<EnemyHealthCounter>(), "maxHealth"));

        // Units are free here: the Sniper is cloned, and the enemy shoots it once (half its health).
        Assert.True(Card(1).enabled);
        Card(1).GetComponent<UnitCardController>().setSelected();
        Object.FindObjectOfType<UnitSelectionController>().selectionConfirmed();
        var controls = Controls();
        var health = Object.FindObjectOfType<PlayerCharacter>().GetComponent<PlayerHealthCounter>();
        // The enemy's shot halves the player's health.
        Assert.True(Headless.RunUntil(() => health.getHealthPercentage() == 0.5f, 120), "player shot");
        Shoot(controls);
        Shoot(controls);
        // The two shots kill the enemy, and its coin pays unit 1's reward.
        Assert.True(Headless.RunUntil(() => MoneyManager.instance.getMoney() == UnitsSettings.getUnit(1).UnitReward, 300), "coin collected");
        // The sandbox keeps its own persisted kill and clone counts.
        Assert.Equal((1, 1), (Persisted(PersistedKey.SANDBOX_KILLS), Persisted(PersistedKey.SANDBOX_CLONES)));

        // The back key pauses: options open and the unit controls hide; resuming shows them again.
        var options = (GameObject)Get(UiManager.getInstance(), "optionsPanel");
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        // The key is held for a single frame and then released.
        Input.keysDown.Clear();
        Assert.True(options.activeSelf && !controls.gameObject.activeSelf);
        // Pressing pause again resumes, closing options and showing the controls.
        UiManager.getInstance().pausePressed();
        Assert.False(options.activeSelf || !controls.gameObject.activeSelf);
    }

    [Fact]
    public void ShopOpensShowroomWithTheUnitAndBackReturnsToShop()
    {
        // Scene 2 is the shop.
        LoadScene(2);
        var shop = Make<ShopNavigator>(("topBar", Make<TopBarController>()));
        ShowroomController showroom = null;
        // Scene 3: camera, HUD canvas, the enemies' target list, and the showroom with the round components it starts.
        SceneManager.SceneBuilder = i =>
        {
            if (i != 3) return;
            Make<Camera>().gameObject.AddComponent<CameraController>();
            Make<RectTransform>().gameObject.AddComponent<ShowroomUiManager>();
            Make<EnemyTargetsController>();
            var go = new GameObject("Showroom");
            // The object stays inactive until the showroom's fields are set, so it starts with
            // them filled.
            go.SetActive(false);
            go.AddComponent<SingleplayerCloningManager>();
            go.AddComponent<GameTimeController>();
            showroom = go.AddComponent<ShowroomController>();
            Set(showroom, "topBar", Make<TopBarController>());
            Set(showroom, "spawnPlace", new GameObject().transform);
            go.SetActive(true);
        };
        Frames(1);
        // Asks for unit 3, which the showroom scene (build 3) is expected to spawn.
        shop.showUnitShowroom(3);
        Assert.True(Headless.RunUntil(() => showroom != null && showroom.unit != null, 600));
        Assert.Equal(3, ShowroomController.unitId);
        Assert.Equal("Unit3(Clone)", showroom.unit.name);
        // Sixty frames let the spawned unit and its controls start before they are checked.
        Frames(60);
        Assert.Equal(3, showroom.unit.GetComponent<PlayerCharacter>().getUnitId());
        Assert.NotNull(BaseUiManager.instance.getUnitControl());
        showroom.getTopBar().backPressed();
        // Back from the showroom should land on scene 2 within 600 frames.
        Assert.True(Headless.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 2, 600));
    }
}
