/*
 * Plays skirmish multiplayer in the headless runtime. It covers a ranked match against a loopback
 * opponent, a training battle against an AI copy, and isolated checks of host choice, cloning
 * machine level, the version gate, stage messages, rating stakes and brackets, result rules and
 * round income. Full matches connect through Connected, build the arena in code with Arena when
 * scene 37 loads, and play the pick through PickUnit. The static resultPanel and trainingResult
 * fields are written by Arena and read after the match, so they hold the latest arena only.
 * Private members are reached by reflection and do not need the match to be running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SkirmishTests : GameTest
{
    /// <summary>The start past the prologue and the skirmish tutorial, as the host plays it.</summary>
    static void Started()
    {
        // Stars on level 6 and tutorial stage 6 are stored before StartGame reads them.
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(6), 0).setValue(1);
        new PersistedValue(PersistedKey.TUTORIAL_STAGE, 0).setValue(6);
        StartGame();
    }

    static void SetRating(int rating) => new PersistedValue(PersistedKey.SKIRMISH_RATING, 0).setValue(rating);

    static void SetLevel(int unitId, int level) => new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(unitId), 0).setValue(level);

    static ConnectionController Connected()
    {
        var cc = new GameObject("ConnectionController").AddComponent<ConnectionController>();
        cc.connect(() => { });
        // The connection must come up within 60 frames.
        Assert.True(Headless.RunUntil(cc.isConnected, 60));
        return cc;
    }

    [Fact]
    public void RankedMatchAgainstLoopbackPlayerPlaysBothStagesToResultUntilLeaving()
    {
        Started();
        // The loopback opponent copies this 700 rating and reports level 1 for unit 1.
        SetRating(700);
        var cc = Connected();
        var pings = 0;
        var clonesDied = 0;
        PhotonNetwork.EventCallback count = (code, content, sender) => { if (code == mNetworkEventCode.REFRESH_LATENCY) pings++; };
        PhotonNetwork.OnEventCall += count;
        Singleton<GlobalCallbacksManager>.Instance.onMultiplayerCloneDied += enemy => clonesDied++;
        try
        {
            var result = ConnectionController.MatchmakingResult.WAITING;
            cc.findRankedQuickplaySkirmishMatch(r => result = r);
            Assert.True(Headless.RunUntil(() => result != ConnectionController.MatchmakingResult.WAITING, 600));
            Assert.Equal(ConnectionController.MatchmakingResult.SUCCESS, result);
            Assert.Equal(700, cc.getCoplayer().getRating());
            Assert.Equal(1, cc.getCoplayer().getUnitLevel(1));
            Assert.True(cc.isHost());
            // Latency starts at 80 before any ping. After the first ping it is measured between 1
            // and 79, and a second ping follows after about two seconds.
            Assert.Equal(80, cc.getLatency());
            Frames(2);
            Assert.Equal(1, pings);
            Assert.InRange(cc.getLatency(), 1, 79);
            Seconds(2.1f);
            Assert.Equal(2, pings);

            // as the auto-match panel's countdown ends: the first stage, where the player attacks, then surrenders
            SceneManager.SceneBuilder = i => Arena();
            Singleton<SceneTransitionManager>.Instance.goToScene(37);
            // The host attacks first with 350: 150 + 100 per round gives 350 for round 2, the same
            // rule the income test checks.
            PickUnit(350);
            mUiManager.mInstance.showMore();
            mUiManager.mInstance.showSurrenderDialog(true);
            mUiManager.mInstance.surrenderPressed();
            // sides swap: the loopback player attacks for eight rounds, its game cloning, and fails too: a draw
            Assert.True(Headless.RunUntil(() => !cc.isHost(), 3000), "sides swap");
            PickUnit(200);
            // The match can take up to 80,000 frames. Both stages failed, so the result is a draw
            // after the round counter reaches 9.
            Assert.True(Headless.RunUntil(() => resultPanel.gameObject.activeInHierarchy, 80000), "result");
            Assert.Equal(SkirmishMatchResult.DRAW, Get(resultPanel, "skirmishResult"));
            Assert.Equal(9, MainGameController.instance.CurrentRound);
            Assert.True(clonesDied > 0);
            // Ending the connection stops the latency pings and returns to solo mode.
            cc.onConnectionEnded();
            Assert.False((bool)Get(Get(cc, "latencyCalculator"), "running"));
            Assert.True(mNetworkBehaviour.SOLO_MODE);
        }
        finally
        {
            PhotonNetwork.OnEventCall -= count;
        }
    }

    [Fact]
    public void HigherRatingHostsTheMatch()
    {
        SetRating(1200);
        var cc = new GameObject("ConnectionController").AddComponent<ConnectionController>();
        // resolveHost is private, so it is called by reflection on a fresh client.
        var client = mPhotonClient.createClient();
        var resolveHost = typeof(mPhotonClient).GetMethod("resolveHost", BindingFlags.Instance | BindingFlags.NonPublic);
        cc.setCoplayer(new mPlayer("B", null, new Dictionary<int, int>(), 1199, 1));
        // Own rating 1200 against 1199 makes this side the host. Against 1201 it does not. Equal
        // ratings are not covered.
        resolveHost.Invoke(client, null);
        Assert.True(client.isHost);
        cc.setCoplayer(new mPlayer("B", null, new Dictionary<int, int>(), 1201, 1));
        resolveHost.Invoke(client, null);
        Assert.False(client.isHost);
    }

    [Fact]
    public void CloningMachineLevelIsAverageLevelPlusFourTenthsTruncated()
    {
        // four units and two equipment pieces: level sum 15 averages 2.5, 16 averages 2.67
        int[] ids = { 1, 2, 3, 4, 201, 202 };
        foreach (var id in ids) SetLevel(id, 0);
        // At all levels 0 the machine is level 1, not 0 + 0.4 truncated to 0.
        Assert.Equal(1, Singleton<UserProgressManager>.Instance.getMpCloningMachineLevel());
        foreach (var id in ids) SetLevel(id, id == 1 || id == 2 || id == 3 ? 3 : 2);
        // Levels 3, 3, 3, 2, 2 and 2 sum to 15: 15 / 6 + 0.4 = 2.9, truncated to 2.
        Assert.Equal(2, Singleton<UserProgressManager>.Instance.getMpCloningMachineLevel());
        SetLevel(4, 3);
        // Raising unit 4 to 3 gives 16: 16 / 6 + 0.4 ≈ 3.07, truncated to 3.
        Assert.Equal(3, Singleton<UserProgressManager>.Instance.getMpCloningMachineLevel());
    }

    [Fact]
    public void VersionGateStopsOrMarksOutdated()
    {
        var answer = "mpstopped";
        // A local listener on a random port answers every request with the current value of
        // answer. Stop makes GetContext throw, which ends the background loop.
        var listener = new HttpListener();
        int port = new System.Random().Next(20000, 40000);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                while (true)
                {
                    var ctx = listener.GetContext();
                    var body = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        });
        // WWW_HOST_MAP sends the version request to the local listener.
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", "versions.example=127.0.0.1:" + port);
        try
        {
            Assert.True(Gate().GetBool("stopped"));
            // An answer of "2" marks the client outdated without stopping it.
            answer = "2";
            var outdated = Gate();
            Assert.True(outdated.GetBool("outdated"));
            Assert.False(outdated.GetBool("stopped"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", null);
            listener.Stop();
        }
    }

    static Animator Gate()
    {
        var starter = new GameObject("Starter").AddComponent<MultiplayerConnectionStarter>();
        var animator = starter.gameObject.AddComponent<Animator>();
        starter.startConnecting(() => { });
        // Runs up to 2000 frames with 1 ms sleeps, until either animator flag is set. The caller
        // checks which one.
        for (int i = 0; i < 2000 && !animator.GetBool("stopped") && !animator.GetBool("outdated"); i++)
        {
            Thread.Sleep(1);
            Headless.RunFrame();
        }
        return animator;
    }

    [Fact]
    public void StageResultTravelsAsBehaviourMessageAndLimitsSecondStage()
    {
        // One bool, one int and two floats for network identity 7. They come back in this order as
        // Succes, Clones, Time and StageTime.
        var data = mNetworkBehaviourMessageBuilder.getBuilder(7, (byte)MultiplayerGameController.NetworkMessageType.FirstRoundEnded)
            .addBooleans(true).addInts(3).addFloats(1.5f, 30f).getMessageData().ToArray();
        var message = mNetworkBehaviourMessage.createMessage(data, true, 0);
        Assert.Equal(7, message.getReceiverNetworkIdentity());

        var go = new GameObject("Game");
        go.SetActive(false);
        var game = go.AddComponent<SkirmishGameController>();
        // Without a first-stage result the last round is 9.
        var isLastRound = typeof(SkirmishGameController).GetMethod("IsLastRound", BindingFlags.Instance | BindingFlags.NonPublic);
        game.CurrentRound = 8;
        Assert.False((bool)isLastRound.Invoke(game, null));
        game.CurrentRound = 9;
        Assert.True((bool)isLastRound.Invoke(game, null));

        typeof(SkirmishGameController).GetMethod("receiveNetworkMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, new object[] { message });
        var turn = game.getFirstTurnResult();
        Assert.True(turn.Succes);
        Assert.Equal(3, turn.Clones);
        Assert.Equal(1.5f, turn.Time);
        Assert.Equal(30f, turn.StageTime);
        // Once the first stage result arrives, the second stage ends at round 4, where 3 is not
        // last and 4 is.
        game.CurrentRound = 3;
        Assert.False((bool)isLastRound.Invoke(game, null));
        game.CurrentRound = 4;
        Assert.True((bool)isLastRound.Invoke(game, null));
    }

    [Fact]
    public void RankedRatingStakeIsTakenAtStartAndSettledByResult()
    {
        var ratings = Singleton<SkirmishRatingManager>.Instance;
        ratings.initialise();
        SetRating(1500);
        ratings.rankedMatchStarted(1500);
        // Starting a match at 1500 against 1500 takes a stake of 24 off the stored rating.
        // getRating still reports 1500 while the match runs.
        Assert.Equal(1476, Persisted(PersistedKey.SKIRMISH_RATING));
        Assert.Equal(1500, ratings.getRating());
        Assert.Equal(24, ratings.rankedMatchWon(1500));
        // A win returns +24, so the stored rating is 1500 + 24 = 1524.
        Assert.Equal(1524, Persisted(PersistedKey.SKIRMISH_RATING));

        SetRating(1500);
        ratings.rankedMatchStarted(1500);
        ratings.rankedMatchDraw();
        // A draw hands back the stake, and the rating returns to 1500.
        Assert.Equal(1500, Persisted(PersistedKey.SKIRMISH_RATING));

        ratings.rankedMatchStarted(1500);
        Assert.Equal(-24, ratings.rankedMatchLost());
        // A loss keeps the stake, for -24 and a rating of 1476.
        Assert.Equal(1476, ratings.getRating());
    }

    [Fact]
    public void RatingChangesAreClampedAtTheFloorAndBrackets200Wide()
    {
        var ratings = Singleton<SkirmishRatingManager>.Instance;
        ratings.initialise();
        SetRating(0);
        ratings.rankedMatchStarted(200);
        // At rating 0 the stake cannot go below 0.
        Assert.Equal(0, ratings.getRating());
        Assert.Equal(100, ratings.rankedMatchWon(200));
        // Winning against 200 from 0 gives +100.
        Assert.Equal(100, ratings.getRating());

        SetRating(510);
        ratings.rankedMatchStarted(3000);
        // Against 3000 from 510, the stake is cut to 10, leaving 500. The loss therefore costs
        // only -10.
        Assert.Equal(500, Persisted(PersistedKey.SKIRMISH_RATING));
        Assert.Equal(-10, ratings.rankedMatchLost());

        SetRating(4000);
        // At 4000 a win against 0 still gives +10.
        Assert.Equal(10, ratings.rankedMatchWon(0));

        // Brackets are 200 wide from 0. Bronze 1 covers 0 to 199 and gold 1 covers 1600 to 1799,
        // so 2200 falls in gold 4.
        Assert.Equal(RatingBracket.BRONZE1, ratings.getBracket(199));
        Assert.Equal(RatingBracket.BRONZE2, ratings.getBracket(200));
        Assert.Equal(RatingBracket.GOLD1, ratings.getBracket(1799));
        Assert.Equal(RatingBracket.GOLD2, ratings.getBracket(1800));
        Assert.Equal(RatingBracket.GOLD4, ratings.getBracket(2200));
    }

    [Fact]
    public void TrainingBattleAgainstStrongerCopyDealsIncomeSpawnsBothSidesAndEnds()
    {
        Started();
        SetLevel(1, 4);
        SetLevel(2, 9);
        SetLevel(201, 1);
        SetLevel(202, 1);
        SetRating(900);
        // the base as the base editor deploys it: unit 1, a landmine and a turret
        var bases = Singleton<UserProgressManager>.Instance.getBaseProgress();
        // Slot 0 holds unit 1, slot 3 the landmine (202) and slot 4 the turret (201).
        bases.setSlotContent(0, 1);
        bases.setSlotContent(3, 202);
        bases.setSlotContent(4, 201);
        var cc = Connected();
        var go = new GameObject("Lobby");
        go.SetActive(false);
        var lobby = go.AddComponent<mLobbyNavigator>();
        Set(lobby, "trainingDialog", new GameObject("TrainingDialog"));
        // Only scene 37 gets the arena. The lobby load later builds nothing.
        SceneManager.SceneBuilder = i => { if (i == 37) Arena(); };
        lobby.showTrainingDialog();
        lobby.startAIBattle(false);
        var ai = cc.getCoplayer();
        Assert.Equal(mLobbyNavigator.TRAINING_COPLAYER_NAME, ai.getNickname());
        // The AI's levels are one above the player's (4 becomes 5, 1 becomes 2), and level 9 stays
        // 9.
        Assert.Equal(new[] { 5, 9, 1, 1, 2, 2 }, new[] { ai.getUnitLevel(1), ai.getUnitLevel(2), ai.getUnitLevel(3), ai.getUnitLevel(4), ai.getUnitLevel(201), ai.getUnitLevel(202) });
        Assert.Equal(900, ai.getRating());
        Assert.False(cc.isHost());
        // The player does not host and no network is used. The AI plays locally.
        Assert.True(mNetworkBehaviour.SOLO_MODE);
        PickUnit(200);
        // After the pick the counter is at round 2.
        Assert.Equal(2, MainGameController.instance.CurrentRound);
        // the base's unit shoots the attacker as it comes in range, then the landmine blows up under it
        var attacker = GameObject.Find("Player 1").GetComponent<HealthCounter>();
        // The attacker's health drops first from the base unit's shots within 300 frames. It then
        // drops again from the mine within 600.
        Assert.True(Headless.RunUntil(() => attacker.getHealthPercentage() < 1, 300), "shot");
        var shot = attacker.getHealthPercentage();
        Assert.True(Headless.RunUntil(() => attacker.getHealthPercentage() < shot, 600), "mine");
        // the AI attacks each round with its own pick, and fails: the base is defended
        Assert.True(Headless.RunUntil(() => trainingResult.gameObject.activeInHierarchy, 80000), "result");
        Assert.Equal(9, MainGameController.instance.CurrentRound);
        Assert.Equal("you have succesfully defended your base.", ((Text)Get(trainingResult, "text")).text);
        // the player leaves with the HUD's exit: back in the lobby, a ranked search starts again
        mUiManager.mInstance.exitPressed();
        // Build index 5 is the lobby. A ranked search from it still succeeds afterwards.
        Assert.True(Headless.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 5, 600), "lobby");
        var search = ConnectionController.MatchmakingResult.WAITING;
        cc.findRankedQuickplaySkirmishMatch(r => search = r);
        Assert.True(Headless.RunUntil(() => search == ConnectionController.MatchmakingResult.SUCCESS, 600), "ranked search");
    }

    /// <summary>As the player does once the pick starts: the first card, then clone. Both sides' units appear, the player's with its controls.</summary>
    static void PickUnit(int money)
    {
        GameObject card = null;
        // Waits up to 3000 frames for the card template clone and the auto-buy timer.
        Assert.True(Headless.RunUntil(() => (card = GameObject.Find("UnitCardController(Clone)")) != null && GameObject.Find("AutoBuyTimer") != null, 3000), "pick");
        // The money at pick time depends on the side and the round, and each caller passes what it
        // expects.
        Assert.Equal(money, MoneyManager.instance.getMoney());
        card.GetComponent<Toggle>().isOn = true;
        // The toggle and setSelected are both set, as a tap on the card would do.
        card.GetComponent<UnitCardController>().setSelected();
        mUnitSelectionManager.instance.selectionConfirmed();
        Assert.True(Headless.RunUntil(() => GameObject.Find("Player 1") != null && GameObject.Find("Player 2") != null, 600), "units");
        Seconds(1);
        // One second after both units appear, the player's unit control exists.
        Assert.NotNull(BaseUiManager.instance.getUnitControl());
    }

    static MultiplayerResultPanel resultPanel;
    static TrainingCompletedDialogController trainingResult;

    static T Ui<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    static GameObject Machine()
    {
        var go = new GameObject("Machine");
        go.SetActive(false);
        // The components are added while inactive, so customMaxHealth of 500 and the animator are
        // set before Awake runs.
        Set(go.AddComponent<MultiplayerHealthCounter>(), "customMaxHealth", 500f);
        Set(go.AddComponent<MultiplayerDestroyableMachineController>(), "animator", go.AddComponent<Animator>());
        go.SetActive(true);
        return go;
    }

    static RatingEmblemController Emblem() => Make<RatingEmblemController>(("animator", Ui<Animator>()));

    // What the arena scene (build index 37) holds: camera, cloning machines, spawn machine, unit selection with its card
    // template and auto-buy timer, the load wait, the HUD with its panels, and the game controller with its mission controllers.
    static void Arena()
    {
        // The camera is built inactive so its curve is set before Awake.
        var cam = new GameObject("Camera");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        Set(cam.AddComponent<CameraController>(), "previewcurve", new AnimationCurve());
        cam.SetActive(true);
        Make<MultiplayerSpawnMachineController>(("spawnPlaceLeft", new GameObject()), ("spawnPlaceRight", new GameObject()), ("animatorLeft", Ui<Animator>()), ("animatorRight", Ui<Animator>()));
        Make<SkirmishMachinesController>(("leftMachine", Machine()), ("rightMachine", Machine()));
        var card = Make<UnitCardController>(("price", Ui<Text>()), ("unitName", Ui<Text>()), ("lvlText", Ui<Text>()), ("img", Ui<Image>()), ("card", Ui<Image>()),
            ("lvlCard", Ui<Image>()), ("rarityCards", new Sprite[3]));
        card.gameObject.AddComponent<Toggle>();
        card.gameObject.AddComponent<Animator>();
        // The card template sits under a RectTransform parent.
        card.transform.SetParent(Ui<RectTransform>(), false);
        var selection = Make<mUnitSelectionManager>(("cloneButton", new GameObject()), ("unitCard", card.gameObject), ("headerText", Ui<Text>()));
        selection.gameObject.AddComponent<Animator>();
        var timer = Make<AutoBuyTimer>(("text", Ui<Text>()), ("selection", selection));
        // The timer stays inactive until the load wait turns it on.
        timer.gameObject.SetActive(false);
        Make<LoadSceneWaiting>(("autoBuyTimer", timer.gameObject));
        trainingResult = Make<TrainingCompletedDialogController>(("text", Ui<Text>()));
        // Both result dialogs start hidden. The tests poll activeInHierarchy to detect the end of
        // a match.
        trainingResult.gameObject.SetActive(false);
        resultPanel = Make<MultiplayerResultPanel>(("resultImage", Ui<Image>()), ("resultSprites", new Sprite[3]), ("continueButton", new GameObject()),
            ("emblemAnimator", Ui<Animator>()), ("defeatEmblemAnimator", Ui<Animator>()), ("drawEmblemAnimator", Ui<Animator>()));
        resultPanel.gameObject.SetActive(false);
        var waiting = Make<mWaitingPanelManager>();
        waiting.gameObject.AddComponent<Animator>();
        var info = Make<SkirmishGameInfoPanelController>(("playersPanel", Ui<Animator>().gameObject), ("attackerName", Ui<Text>()), ("defenderName", Ui<Text>()),
            ("attackerText", Ui<Text>()), ("defenderText", Ui<Text>()), ("attackerRating", Ui<Text>()), ("defenderRating", Ui<Text>()), ("attackerIcon", Ui<Image>()),
            ("defenderIcon", Ui<Image>()), ("attackerRatingEmblem", Emblem()), ("defenderRatingEmblem", Emblem()));
        MatchUi(resultPanel, ("buyPanel", selection.gameObject), ("waitingPanel", waiting), ("gameInfoPanel", info), ("trainingCompleted", trainingResult),
            ("cloneCountText", Ui<Text>()), ("moreDialogText", Ui<Text>())).gameObject.AddComponent<RectTransform>();
        // The game object is built inactive and activated last, after every object it may look up
        // exists.
        var game = new GameObject("Game");
        game.SetActive(false);
        game.AddComponent<MultiplayerGameTimeController>();
        game.AddComponent<MoneyManager>();
        game.AddComponent<MultiplayerEnemyTargetsManager>();
        game.AddComponent<MultiplayerCloningManager>();
        game.AddComponent<SkirmishGameController>();
        game.SetActive(true);
    }

    static mUiManager MatchUi(MultiplayerResultPanel panel = null, params (string, object)[] more)
    {
        // The coins text gets a parent because the income test checks whether that parent is
        // hidden.
        var coins = Make<UnityEngine.UI.Text>();
        coins.transform.SetParent(new GameObject("Coins").transform);
        var timer = Make<SkirmishTimer>(("text", Ui<Text>()));
        timer.gameObject.AddComponent<Animator>();
        return Make<mUiManager>(new (string, object)[] { ("skirmishTimer", timer), ("synchronizingPanel", new GameObject()), ("moreButton", new GameObject()),
            ("moreDialog", new GameObject()), ("surrenderDialog", new GameObject()), ("buyPanel", new GameObject()), ("exitButton", new GameObject()),
            ("topPanelGameStatusObjects", new GameObject[0]), ("nextTurnCoins", coins), ("victoryPanel", panel) }.Concat(more).ToArray());
    }

    /// <summary>
    /// A controller holding a fresh client, so setHost and setCoplayer work without connecting.
    /// </summary>
    static ConnectionController Client() => Make<ConnectionController>(("connectionClient", mPhotonClient.createClient()));

    static SkirmishGameController Game()
    {
        var go = new GameObject("Game");
        go.SetActive(false);
        // Left inactive, so its Awake never runs. Tests call its private methods directly.
        return go.AddComponent<SkirmishGameController>();
    }

    [Fact]
    public void MatchResultFollowsAttackOutcomeHostRoleAndFirstStage()
    {
        var panel = Make<MultiplayerResultPanel>(("resultImage", Make<UnityEngine.UI.Image>()), ("resultSprites", new Sprite[3]), ("continueButton", new GameObject()),
            ("emblemAnimator", Make<Animator>()), ("defeatEmblemAnimator", Make<Animator>()), ("drawEmblemAnimator", Make<Animator>()));
        var ui = MatchUi(panel);
        var cc = Client();
        cc.setCoplayer(new mPlayer("B", null, new Dictionary<int, int>(), 1000, 1));
        Make<GameTimeController>().MissionAwake();
        var cam = new GameObject("Camera");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>();
        cam.SetActive(true);
        var attacker = new GameObject("Attacker");
        attacker.AddComponent<DummyHealthCounter>();
        Make<SkirmishMachinesController>(("leftMachine", attacker), ("rightMachine", new GameObject("Defender")));
        var game = Game();
        var matchEnded = typeof(SkirmishGameController).GetMethod("matchEnded", BindingFlags.Instance | BindingFlags.NonPublic);
        GlobalCallbacksManager.SkirmishMatchResultData ranked = null;
        Singleton<GlobalCallbacksManager>.Instance.onSkirmishRankedEnded += d => ranked = d;

        // Sets the host role and the static first-stage result, then runs the private matchEnded
        // coroutine. It runs on ui because an inactive object cannot start coroutines.
        void Check(bool attackerWon, bool host, bool firstSucceeded, SkirmishMatchResult expected, int wins)
        {
            cc.setHost(host);
            SetStatic(typeof(SkirmishGameController), "firstTurn", new SkirmishTurnResult(firstSucceeded, 3, 20f, 60f));
            ranked = null;
            ui.StartCoroutine((System.Collections.IEnumerator)matchEnded.Invoke(game, new object[] { attackerWon }));
            // The result event waits 7.3 s after an attacker win and 4.3 s otherwise. It arrives
            // within the next 0.3 s.
            Seconds(attackerWon ? 7.3f : 4.3f);
            Assert.Null(ranked);
            Seconds(0.3f);
            Assert.Equal<SkirmishMatchResult?>(expected, ranked?.result);
            Assert.Equal(expected, Get(panel, "skirmishResult"));
            // The skirmish win count rises only when the result is a victory.
            Assert.Equal(wins, LevelsProgressManager.getSkirmishWins());
        }
        // The arguments are (attacker won, host, first stage succeeded, expected result, wins so
        // far). For example, a host whose attack wins after a failed first stage gets a victory.
        Check(true, true, false, SkirmishMatchResult.VICTORY, 1);
        Check(true, false, true, SkirmishMatchResult.DEFEAT, 1);
        // Neither stage succeeded, so the result is a draw.
        Check(false, false, false, SkirmishMatchResult.DRAW, 1);
        Check(false, false, true, SkirmishMatchResult.VICTORY, 2);
        Check(false, true, true, SkirmishMatchResult.DEFEAT, 2);
    }

    [Fact]
    public void IncomeGrowsByRoundForAttackerAndIsFlatForDefender()
    {
        var coins = (UnityEngine.UI.Text)Get(MatchUi(), "nextTurnCoins");
        var cc = Client();
        var money = new GameObject("Money").AddComponent<MoneyManager>();
        money.MissionAwake();
        var game = Game();
        var dealMoney = typeof(SkirmishGameController).GetMethod("dealMoney", BindingFlags.Instance | BindingFlags.NonPublic);
        var enemy = (ProInt)Get(game, "enemyMoney");

        cc.setHost(true);
        game.CurrentRound = 3;
        dealMoney.Invoke(game, null);
        // The host attacks in round 3 and gets 150 + 100 × 3 = 450. The defender gets a flat 200,
        // and the label shows round 4's +550.
        Assert.Equal(450, money.getMoney());
        Assert.Equal(200, enemy.getValue());
        Assert.Equal("+550", coins.text);

        cc.setHost(false);
        game.CurrentRound = 5;
        dealMoney.Invoke(game, null);
        // Not hosting, this side defends in round 5 and gets 200 (450 to 650). The attacker gets
        // 150 + 100 × 5 = 650 (200 to 850).
        Assert.Equal(650, money.getMoney());
        Assert.Equal(850, enemy.getValue());
        Assert.Equal("+200", coins.text);

        game.CurrentRound = 9;
        dealMoney.Invoke(game, null);
        Assert.Equal(850, money.getMoney());
        // In round 9 the attacker gets 1050 (850 to 1900). The next-turn label's parent is hidden
        // because no round follows.
        Assert.Equal(1900, enemy.getValue());
        Assert.False(coins.transform.parent.gameObject.activeSelf);
    }
}
