// The menu-side views loaded from Resources, opened through the game's own calls after a normal start.
using System;
using System.Linq;
using PlayFab;
using GooglePlayGames;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ViewTests : GameTest
{
    /// <summary>Starts past the prologue and builds the main menu with its top bar (only the fields they read).</summary>
    static MainMenuNavigator Menu()
    {
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(6), 0).setValue(1);
        StartGame();
        // A single RectTransform serves as both the coin and the DNA icon.
        var icon = new GameObject("Icon").AddComponent<RectTransform>();
        var drop = new GameObject("Drop");
        // The object is deactivated before components are added, so Unity delays their Awake until
        // activation, after the reflected fields are set.
        drop.SetActive(false);
        drop.AddComponent<RectTransform>();
        Set(drop.AddComponent<CurrencyDropAnimator>(), "images", new Image[0]);
        var topBar = Make<TopBarController>(("backButton", new GameObject("Back").AddComponent<Image>()), ("socialButton", new GameObject("Social")),
            ("coinIcon", icon), ("dnaIcon", icon), ("currencyDrop", drop.GetComponent<CurrencyDropAnimator>()));
        var go = new GameObject("Main Camera");
        // The camera object stays inactive until every MainMenuNavigator field is assigned; the
        // activation below then runs its Awake and Start with the fields in place.
        go.SetActive(false);
        go.AddComponent<Camera>();
        var nav = go.AddComponent<MainMenuNavigator>();
        foreach (var (f, v) in new (string, object)[] { ("topBar", topBar), ("exitPanel", new GameObject("Exit")), ("userBan", new GameObject("Ban")),
            ("blueSoldierAnimator", new GameObject("Blue").AddComponent<Animator>()), ("redSoldierAnimator", new GameObject("Red").AddComponent<Animator>()),
            ("pveButton", new GameObject("PvE").AddComponent<Button>()), ("pvpButton", new GameObject("PvP").AddComponent<Button>()) })
            Set(nav, f, v);
        go.SetActive(true);
        Frames(3);
        return nav;
    }

    /// <summary>
    /// Reads a non-public field through the GameTest Get helper and casts it to the expected type.
    /// </summary>
    static T Field<T>(object target, string field) => (T)Get(target, field);

    /// <summary>
    /// Stands in for both the extension provider and the Apple extensions by returning itself for
    /// any requested extension; RestoreTransactions only counts calls and never invokes the
    /// callback.
    /// </summary>
    class RestoreRecorder : UnityEngine.Purchasing.IExtensionProvider, UnityEngine.Purchasing.IAppleExtensions
    {
        public int restores;
        public T GetExtension<T>() where T : UnityEngine.Purchasing.IStoreExtension => (T)(object)this;
        public void RestoreTransactions(Action<bool> callback) => restores++;
    }

    [Fact]
    public void SettingsSavesSoundMusicVolumeAndNicknameAndLinksGoogleThenFacebook()
    {
        // With no local Google player id, the account starts without a GooglePlayerId.
        PlayGamesPlatform.LocalPlayerId = null;
        var nav = Menu();
        var me = PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId());
        Assert.Null(me.GooglePlayerId);
        nav.getTopBar().settingsPressed();
        Frames(2);
        var sound = Object.FindObjectOfType<SoundToggleManager>();
        var music = Object.FindObjectOfType<MusicToggleManager>();
        Assert.True(sound.GetComponent<Toggle>().isOn);
        // Opening settings locks the menu's back button; hiding the dialog at the end must release
        // it.
        Assert.True((bool)Get(nav, "backButtonLocked"));
        sound.GetComponent<Toggle>().isOn = false;
        sound.changed();
        music.GetComponent<Toggle>().isOn = false;
        music.changed();
        // The slider value 0.7 is expected to reach the music manager's volume, compared to three
        // decimal places.
        Object.FindObjectOfType<MusicVolumeSliderController>().GetComponent<Slider>().value = 0.7f;
        Assert.False(PlayerPrefsPlus.GetBool("sfx", true));
        Assert.False(mAudioManager.Instance.isMusicEnabled());
        Assert.Equal(0.7f, mMusicManager.Instance.getVolume(), 3);

        var nick = Object.FindObjectOfType<NicknameSettingsController>();
        Assert.Equal(PlayfabManager.Instance.getNickname(), Field<Text>(nick, "nickname").text);
        nick.updateName();
        // The typed name has surrounding spaces; the stored and displayed name is trimmed and cut
        // to 18 characters, so "A very long nickname indeed" becomes "A very long nickna".
        TouchScreenKeyboard.lastOpened.text = "  A very long nickname indeed ";
        TouchScreenKeyboard.lastOpened.done = true;
        Seconds(1);
        Assert.Equal("A very long nickna", PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId()).DisplayName);
        Assert.Equal("A very long nickna", Field<Text>(nick, "nickname").text);

        // the four buttons of the settings view: support page, store restore, Facebook and Google links
        var buttons = Object.FindObjectOfType<SettingsDialogController>().transform.Find("Android");
        buttons.GetComponentInChildren<SupportButtonController>().clicked();
        Assert.Equal("https://support.example/#support", Headless.OpenedUrls.Last());
        var store = new RestoreRecorder();
        // Initialising with a null controller and the recorder as extensions routes the restore
        // button to the recorder, so one click counts one restore.
        IAPManager.Instance.OnInitialized(null, store);
        buttons.GetComponentInChildren<RestorePurchasesButtonController>().clicked();
        Assert.Equal(1, store.restores);
        Text google = Field<Text>(buttons.GetComponentInChildren<SocialButtonController>(), "text");
        var facebook = buttons.GetComponentInChildren<FacebookLinkButtonController>();
        // Both link buttons start with the text "disconnected".
        Assert.Equal(("disconnected", "disconnected"), (google.text, Field<Text>(facebook, "text").text));
        // Setting the Google player id before the click lets the link succeed and store exactly
        // that id on the account.
        PlayGamesPlatform.LocalPlayerId = "g-linked";
        buttons.GetComponentInChildren<SocialButtonController>().clicked();
        Assert.True(Headless.RunUntil(() => google.text == "Connected", 600));
        facebook.linkAccount();
        Assert.True(Headless.RunUntil(() => Field<Text>(facebook, "text").text == "Connected", 600));
        me = PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId());
        Assert.Equal("g-linked", me.GooglePlayerId);
        Assert.NotNull(me.FacebookId);
        // A second Facebook link on an account that already has a FacebookId is expected to report
        // NO_CONNECTION.
        AccountManager.FacebookLinkResult? refused = null;
        PlayfabManager.Instance.linkFacebookToAccount("token", r => refused = r);
        Frames(2);
        Assert.Equal(AccountManager.FacebookLinkResult.NO_CONNECTION, refused);

        Object.FindObjectOfType<SettingsDialogController>().hide();
        Frames(1);
        Assert.Null(Object.FindObjectOfType<SettingsDialogController>());
        Assert.False((bool)Get(nav, "backButtonLocked"));
    }

    [Fact]
    public void QuestCardShowsProgressAndPaysReward()
    {
        var nav = Menu();
        // The new quest is expected to be "Stronger army" at 0/1 with a reward of 100, while the
        // second card slot shows its Empty placeholder.
        QuestsManager.Instance.newQuest();
        nav.getTopBar().questsPressed();
        Frames(2);
        var card = GameObject.Find("quest0").GetComponent<QuestCardController>();
        Assert.Equal("Stronger army", Field<Text>(card, "questName").text);
        Assert.Equal("0/1", Field<Text>(card, "questProgress").text);
        Assert.Equal("+100", Field<Text>(card, "rewardAmount").text);
        Assert.True(GameObject.Find("quest1").transform.Find("Empty").gameObject.activeSelf);

        // Upgrading unit 1 completes the quest; the panel is closed and reopened so the card is
        // rebuilt with 1/1 and the completed animator flag.
        UserProgressManager.Instance.upgradeUnit(1);
        Object.FindObjectOfType<QuestsPanelController>().hide();
        Frames(1);
        nav.getTopBar().questsPressed();
        Frames(2);
        card = GameObject.Find("quest0").GetComponent<QuestCardController>();
        Assert.Equal("1/1", Field<Text>(card, "questProgress").text);
        Assert.True(card.GetComponent<Animator>().GetBool("completed"));

        int dna = CurrencyManager.Instance.GetCurrentDNA();
        // Collecting pays the 100 DNA after about 2.5 seconds, removes the quest and turns the
        // same card back to Empty.
        card.collectReward();
        Seconds(2.5f);
        Assert.Equal(dna + 100, CurrencyManager.Instance.GetCurrentDNA());
        Assert.Empty(QuestsManager.Instance.getCurrentQuests());
        Assert.True(card.transform.Find("Empty").gameObject.activeSelf);
    }

    [Fact]
    public void SocialListsFriendsAndInvitation()
    {
        var nav = Menu();
        var me = PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId());
        // Two friends with ratings 150 and 400 are created; each addFriend callback asserts
        // success.
        foreach (var (id, name, rating) in new[] { ("fa", "Alice", 150), ("fb", "Bob", 400) })
        {
            var f = PlayFabTitle.Create(id);
            f.DisplayName = name;
            f.Statistics["Skirmish score"] = rating;
            PlayfabManager.Instance.addFriend(f.PlayFabId, ok => Assert.True(ok));
        }
        Seconds(1);
        AccountManager.Instance.actualiseFriends();
        Frames(3);
        nav.getTopBar().socialPressed();
        Seconds(3);
        var list = Object.FindObjectOfType<SocialDialogController>().transform.Find("List");
        string[] Names() => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i)).Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("Name").GetComponent<Text>().text).ToArray();
        // Expected order is Bob (400), then Alice (150), then the local player; the second child
        // shows ONLINE and the header counts 2 online.
        Assert.Equal(new[] { "Bob", "Alice", PlayfabManager.Instance.getNickname() }, Names());
        Assert.Equal("ONLINE", list.GetChild(1).Find("Online").GetComponent<Text>().text);
        Assert.Equal("2 online", list.parent.Find("Online").GetComponent<Text>().text);

        // An invitation from Alice is written straight into the server account; tutorial stage 6
        // lets the checker pick it up, after which Alice heads the list and the second child shows
        // its Invitation marker.
        me.Invites.Add(new PlayFabAccount.Invite { inviter = PlayFabTitle.FindByName("Alice").PlayFabId, inviterNickname = "Alice", roomId = "INVITED-1-x", sent = DateTime.UtcNow });
        UserProgressManager.Instance.TutorialStage = 6;
        mInvitationsManager.Instance.startChecking();
        Seconds(6);
        Assert.Equal("Alice", Names()[0]);
        Assert.True(list.GetChild(1).Find("Invitation").gameObject.activeSelf);
    }

    [Fact]
    public void OpenedCapsulePaysItsCards()
    {
        Menu();
        int coins = CurrencyManager.Instance.GetCurrentCoins(), dna = CurrencyManager.Instance.GetCurrentDNA();
        // While the capsule is open, OPENING_CAPSULE_CRASHED holds 1; it returns to -1 only after
        // every card has been shown.
        ContainersManager.Instance.openContainer(CapsuleSettings.getCapsuleType(1));
        Frames(2);
        var opened = Object.FindObjectOfType<ContainerOpenedController>();
        Assert.Equal(1, Persisted(PersistedKey.OPENING_CAPSULE_CRASHED, -1));
        var tap = opened.transform.Find("Tap").GetComponent<Button>();
        // Two taps, timed 1.1 and 0.6 seconds apart, open the capsule and reveal three card slots;
        // each card is then tapped, followed by Next.
        Seconds(1.1f);
        tap.onClick.Invoke();
        Seconds(0.6f);
        tap.onClick.Invoke();
        Seconds(1.5f);
        var cards = opened.transform.Find("Cards/Slots").GetComponentsInChildren<CapsuleCardEntry>();
        Assert.Equal(3, cards.Length);
        foreach (var card in cards)
        {
            card.GetComponent<Button>().onClick.Invoke();
            Seconds(3);
            opened.transform.Find("Cards/Next").GetComponent<Button>().onClick.Invoke();
            Frames(1);
        }
        // Capsule type 1 is expected to pay 20 to 50 coins, 50 to 100 DNA and 3 to 5 cards for
        // unit 2 without raising its level above 1.
        Assert.InRange(CurrencyManager.Instance.GetCurrentCoins() - coins, 20, 50);
        Assert.InRange(CurrencyManager.Instance.GetCurrentDNA() - dna, 50, 100);
        Assert.InRange(UserProgressManager.Instance.getUnitCards(2), 3, 5);
        Assert.Equal(1, UserProgressManager.Instance.getUnitLevel(2));
        Assert.Equal(-1, Persisted(PersistedKey.OPENING_CAPSULE_CRASHED, -1));
        Assert.True(opened.transform.Find("Summary/Content").gameObject.activeSelf);
        opened.transform.Find("Summary/Continue").GetComponent<Button>().onClick.Invoke();
        Frames(1);
        Assert.Null(Object.FindObjectOfType<ContainerOpenedController>());
        // Closing the summary destroys the controller and leaves Time.timeScale at 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CardTipsStepThroughAndFinish()
    {
        Menu();
        var tips = new[] { new GameObject("Tip1").AddComponent<CardTipController>(), new GameObject("Tip2").AddComponent<CardTipController>() };
        bool finished = false;
        // Two tips produce three dots and a disabled left button; one nextCard enables it and
        // shows one current tip, and the second ends the sequence.
        CardTipsController.showTips(tips, () => finished = true);
        var ctl = Object.FindObjectOfType<CardTipsController>();
        Assert.Equal(3, ctl.transform.Find("Dots").childCount);
        Assert.False(Field<Button>(ctl, "leftButton").interactable);
        ctl.nextCard();
        Assert.True(Field<Button>(ctl, "leftButton").interactable);
        Frames(1);
        Assert.Equal(1, ctl.transform.Find("Current").childCount);
        ctl.nextCard();
        // The finished callback runs within about 1.2 seconds, and the controller is destroyed
        // within the following 2 seconds.
        Seconds(1.2f);
        Assert.True(finished);
        Seconds(2);
        Assert.Null(Object.FindObjectOfType<CardTipsController>());
    }

    [Fact]
    public void ServerRewardShowsCoinsEarnedDialog()
    {
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(6), 0).setValue(1);
        StartGame();
        // A root object named Canvas must exist, because the reward dialog is expected to be
        // parented to it.
        new GameObject("Canvas");
        // The reward record uses "@=" between key and value and "@;" after each pair, giving 250
        // coins and the message Welcome.
        PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId()).Data["PLAYER_REWARD"] = new UserDataRecord { Value = "coins@=250@;message@=Welcome@;" };
        int coins = CurrencyManager.Instance.GetCurrentCoins();
        PlayerRewardingManager.Instance.checkForRewards();
        Seconds(1);
        var dialog = Object.FindObjectOfType<mCoinsEarnedDialogController>();
        Assert.Equal(coins + 250, CurrencyManager.Instance.GetCurrentCoins());
        Assert.Equal("250", Field<Text>(dialog, "amount").text);
        Assert.Equal("Welcome", Field<Text>(dialog, "messageText").text);
        Assert.Equal("Canvas", dialog.transform.parent.name);
        // Paying the reward deletes the record, so the second check after the dialog closes pays
        // nothing more.
        Assert.False(PlayFabTitle.Find(PlayfabManager.Instance.getPlayfabId()).Data.ContainsKey("PLAYER_REWARD"));
        dialog.OK();
        Frames(1);
        Assert.Null(Object.FindObjectOfType<mCoinsEarnedDialogController>());
        PlayerRewardingManager.Instance.checkForRewards();
        Seconds(1);
        Assert.Equal(coins + 250, CurrencyManager.Instance.GetCurrentCoins());
    }
}
