/*
 * Drives the shop flows through their controllers in a headless scene: unit upgrades, DNA and
 * capsule purchases, daily offers, store purchases, rating offers, free coins, and the cost and
 * cap tables. ShopSceneTest builds a controller by reflecting over its serialized fields and
 * giving each unset one a fresh object. Dialogs that ShopNavigator references therefore exist
 * without a scene file. Most tests call StartGame, build ShopNavigator, then build the card under
 * test and confirm through the navigator's dialog. Wallet sets both balances to exact values so
 * each expected amount is simple arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Shop scenes are built from their controllers: each unset serialized object field gets a fresh object.
public abstract class ShopSceneTest : GameTest
{
    /// <summary>
    /// The root comes back inactive, so its Awake has not run. The given fields are set first, and
    /// activating afterwards lets Awake and OnEnable see them.
    /// </summary>
    protected static T Build<T>(params (string field, object value)[] fields) where T : Component
    {
        var c = (T)Wired(typeof(T), typeof(T).Name, 3, false);
        foreach (var (field, value) in fields) Set(c, field, value);
        c.gameObject.SetActive(true);
        return c;
    }

    /// <summary>
    /// The object is inactive while the component is added, so Awake waits until activation. Nested
    /// components are built with depth one lower, and at depth 0 their own fields are left null.
    /// The walk covers the type and its base types only while they belong to the game's assembly,
    /// so Unity's base classes are never filled.
    /// </summary>
    static Component Wired(Type type, string name, int depth, bool activate)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        var c = go.AddComponent(type);
        for (var t = type; depth > 0 && t.Assembly == typeof(Starter).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ft = f.FieldType;
                // Fields that already have a value are skipped, and so are private fields without
                // SerializeField. This matches the fields Unity itself would serialize.
                if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                // GameObject fields get a new object, arrays of Unity objects get an empty array,
                // and component fields get a recursively wired component. Any other field type
                // stays null.
                if (ft == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name, typeof(RectTransform)));
                else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType())) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (typeof(Component).IsAssignableFrom(ft))
                    f.SetValue(c, Wired(ft.IsAbstract ? ft.Assembly.GetTypes().First(x => ft.IsAssignableFrom(x) && !x.IsAbstract) : ft, f.Name, depth - 1, true));
            }
        // Nested components are activated here, while the root stays inactive for Build.
        go.SetActive(activate);
        return c;
    }

    protected static void Remote(string key, int value)
    {
        // Waits up to 600 frames for the manager's private ready flag, then puts the key into the
        // remote config defaults.
        Assert.True(Headless.RunUntil(() => (bool)Get(Singleton<RemoteConfigManager>.Instance, "ready"), 600));
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> { { key, value } });
    }

    protected static CurrencyManager Wallet(int coins, int dna)
    {
        var w = Singleton<CurrencyManager>.Instance;
        // Spending the whole balance before adding brings it to exactly the given amount, whatever
        // earlier steps left.
        w.SpendCoins(w.GetCurrentCoins()); w.AddCoins(coins);
        w.SpendDNA(w.GetCurrentDNA()); w.AddDNA(dna);
        return w;
    }
}

public class ShopTests : ShopSceneTest
{
    [Fact]
    public void UpgradePressedSpendsCardsAndDnaThenRaisesLevel()
    {
        StartGame();
        var shop = Build<ShopNavigator>();
        var wallet = Wallet(0, 500);
        // Unit 2 at level 2 with 25 cards and 500 DNA is enough for its next level.
        new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(2), 0).setValue(2);
        new PersistedValue(PersistedKey.UNIT_CARDS.setSuffix(2), 0).setValue(25);
        (int, int, int) upgraded = default;
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgradedShop += (id, price, level) => upgraded = (id, price, level);
        var detail = (UnitDetailDialogController)Get(shop, "unitDetail");
        detail.showUnitDetail(UnitsSettings.getIUnit(2));
        Assert.True(((Button)Get(detail, "upgradeButton")).interactable);

        detail.upgradePressed();

        var progress = Singleton<UserProgressManager>.Instance;
        // Level 2 becomes 3, cards go from 25 to 0, and DNA goes from 500 to 350. The upgrade
        // costs 25 cards and 150 DNA.
        Assert.Equal((3, 0, 350), (progress.getUnitLevel(2), progress.getUnitCards(2), wallet.GetCurrentDNA()));
        // The event reports the price of 150. Since that is the real price, the anticheat rules do
        // not ban.
        Assert.Equal((2, 150, 3), upgraded);
        Assert.False(MainMenuNavigator.banned);
    }

    [Fact]
    public void DnaCardConfirmedSpendsCoinsAndCreditsDnaWhenTheDropLands()
    {
        StartGame();
        var shop = Build<ShopNavigator>();
        var wallet = Wallet(300, 0);
        // A card trading 1000 DNA for 250 coins.
        var card = Build<DNAPurchaseCardController>(("dnaAmount", new ProInt(1000)), ("coinPrice", new ProInt(250)));
        var dialog = (ShopPurchaseConfirmationDialogController)Get(shop, "confirmationDialog");

        card.clicked();
        dialog.confirm();

        // Coins drop from 300 to 50 at once, while DNA stays 0 until the drop animation lands.
        Assert.Equal((50, 0), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));
        Seconds(1.2f);
        Assert.Equal(0, wallet.GetCurrentDNA());
        Seconds(0.2f);
        // The DNA is credited between 1.2 and 1.4 seconds after confirming, and the dialog is
        // closed by then.
        Assert.Equal((50, 1000), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void DailyOffersPriceByCycleSellOnceAndRenewAfter24Hours()
    {
        StartGame();
        var shop = Build<ShopNavigator>();
        var wallet = Wallet(0, 500);
        new PersistedValue(PersistedKey.TUTORIAL_STAGE, 0).setValue(3);
        // Rotation 7 with a cycle that started an hour ago. The price of card1 depends on the
        // cycle.
        new PersistedValue(PersistedKey.DAILY_OFFER_ROTATION, 1).setValue(7);
        var started = new PersistedProString("dpfestarted");
        started.setValue("" + DateTime.UtcNow.AddHours(-1).ToFileTimeUtc());
        // Units 2, 201 and 202 are owned at level 1 so the offer cards have units to show.
        foreach (int id in new[] { 2, 201, 202 }) new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(id), 0).setValue(1);
        var offers = Build<ShopDailyOffersModuleContainerController>();
        Frames(1);
        var card = (DailyOfferCardController)Get(offers, "card1");
        var unit = (IUnit)Get(card, "unit");
        int cards = Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId());
        Assert.Equal(("150", "+30"), (((Text)Get(card, "priceText")).text, ((Text)Get(card, "countText")).text));

        card.clicked();
        ((ShopPurchaseConfirmationDialogController)Get(shop, "confirmationDialog")).confirm();

        // The card costs 150 DNA for 30 cards, so DNA goes from 500 to 350.
        Assert.Equal(350, wallet.GetCurrentDNA());
        Assert.Equal(cards + 30, Singleton<UserProgressManager>.Instance.getUnitCards(unit.getIUnitId()));
        Assert.Equal("sold", ((Text)Get(card, "header")).text);
        // Moving the start 25 hours back ends the cycle. Within 32 seconds the module renews it:
        // rotation becomes 8, the card is for sale again, and the price is 200.
        started.setValue("" + DateTime.UtcNow.AddHours(-25).ToFileTimeUtc());
        Seconds(32);
        Assert.Equal(8, Persisted(PersistedKey.DAILY_OFFER_ROTATION));
        Assert.NotEqual("sold", ((Text)Get(card, "header")).text);
        Assert.Equal("200", ((Text)Get(card, "priceText")).text);
    }

    [Fact]
    public void CapsulePurchaseUsesRemotePriceAndOpensTheCapsule()
    {
        StartGame();
        var shop = Build<ShopNavigator>();
        var wallet = Wallet(600, 0);
        var capsule = CapsuleSettings.getCapsuleType(3);
        var serialized = Build<ContainerPurchaseContainer>(("capsuleType", capsule), ("price", new ProInt(500)));
        Frames(1);
        // With the remote price still 0 the tile shows its serialized 500.
        Assert.Equal("500", ((Text)Get(serialized, "priceText")).text);
        // A remote price of 450 overrides the serialized 500. The finally block sets it back to 0
        // so later tests see serialized prices.
        Remote("capsulePrice3", 450);
        try
        {
            var tile = Build<ContainerPurchaseContainer>(("capsuleType", capsule), ("price", new ProInt(500)));
            tile.clicked();
            ((CapsuleDetailDialogController)Get(shop, "capsuleDetail")).purchaseClicked();
        }
        finally
        {
            Remote("capsulePrice3", 0);
        }
        // 600 coins minus the remote 450 leaves 150.
        Assert.Equal(150, wallet.GetCurrentCoins());
        Assert.Same(capsule, Singleton<ContainersManager>.Instance.CurrentContainerType);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ContainerOpenedController>());
    }

    [Fact]
    public void StoreAnswersUnpaidAndOnlyACompletedPurchaseGrants()
    {
        StartGame();
        var wallet = Wallet(0, 0);
        Singleton<IAPManager>.Instance.startPurchase("missionsunlock");
        Singleton<IAPManager>.Instance.startPurchase("specialoffer2");
        Singleton<IAPManager>.Instance.startPurchase("dna1");
        // The store answers the started purchases unpaid, so nothing is granted yet.
        Frames(2);
        Assert.False(LevelsProgressManager.unlockedAll());
        Assert.Equal((0, 0), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));

        UnityEngine.Purchasing.UnityPurchasing.CompletePurchase("missionsunlock");
        UnityEngine.Purchasing.UnityPurchasing.CompletePurchase("specialoffer2");
        UnityEngine.Purchasing.UnityPurchasing.CompletePurchase("dna1");

        // Only completed purchases grant. "unlockedall" is set to 111 and all missions unlock.
        Assert.Equal(111, PlayerPrefs.GetInt("unlockedall"));
        Assert.True(LevelsProgressManager.unlockedAll());
        // The 800 coins and 5000 DNA come from specialoffer2 (see the next test). The other 2000
        // DNA come from dna1.
        Assert.Equal((800, 7000), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));
    }

    [Fact]
    public void RatingOfferShowsInTheShopAndEndsADayAfterFirstView()
    {
        StartGame();
        new PersistedValue(PersistedKey.SKIRMISH_RATING, 0).setValue(980);
        var offers = Singleton<SpecialOffersManager>.Instance;
        // Winning a match at 980 reaches the tier this offer is tied to.
        Singleton<SkirmishRatingManager>.Instance.rankedMatchWon(980);

        var offer = offers.getCurrentOffer();
        Assert.Equal((4, 800, 5000, "specialoffer2"), (offer.Capsule.CapsuleId, offer.Coins, offer.Dna, offer.IAPName));
        Assert.True(offers.hasUnseenOffer());
        offers.offerSeen();
        // first seen 2 s short of 23 h 54 min ago: opening the shop again does not extend it
        new PersistedProString("ofr63sen").setValue("" + DateTime.UtcNow.AddMinutes(-(23 * 60 + 54)).AddSeconds(2).ToFileTimeUtc());
        var shown = Build<SpecialOfferController>();
        Frames(1);
        string Text(string field) => ((Text)Get(shown, field)).text;
        // The offer has no store price on this panel, so the price shows an em dash.
        Assert.Equal(("one time value pack reward for reaching 1000 rating", "+800", "+5000", "\u2014"), (Text("offerText"), Text("coinCount"), Text("dnaCount"), Text("price")));
        Assert.Matches("^offer ends in 0m [01]s$", Text("duration"));
        Assert.Equal(1, ((RectTransform)Get(shown, "capsuleContainer")).childCount);
        // Polls for up to 2000 frames with 5 ms sleeps, about ten seconds or more. The panel hides
        // itself when the time runs out, the daily offers show again and no offer remains.
        Assert.True(Headless.RunUntil(() => { System.Threading.Thread.Sleep(5); return !shown.gameObject.activeSelf; }, 2000));
        Assert.True(((GameObject)Get(shown, "dailyOffers")).activeSelf);
        Assert.Null(offers.getCurrentOffer());
    }

    [Fact]
    public void OfferTiersAreGrantedOnceAndAHigherTierBlocksLowerOnes()
    {
        StartGame();
        var offers = Singleton<SpecialOffersManager>.Instance;
        var events = Singleton<GlobalCallbacksManager>.Instance;
        var rating = new PersistedValue(PersistedKey.SKIRMISH_RATING, 0);
        rating.setValue(500);
        // Rating 500 reaches no tier.
        events.ratingGained();
        Assert.Null(offers.getCurrentOffer());
        rating.setValue(1501);
        events.ratingGained();
        // Rating 1501 reaches the third tier.
        Assert.Equal("specialoffer3", offers.getCurrentOffer().IAPName);
        UnityEngine.Purchasing.UnityPurchasing.CompletePurchase("specialoffer3");
        // Once bought, the offer is gone.
        Assert.Null(offers.getCurrentOffer());
        rating.setValue(1100);
        events.ratingGained();
        events.singleplayerGameCompleted(36, new List<int>(), 100f);
        Assert.Null(offers.getCurrentOffer());
        // Dropping to 1100 later does not bring back a lower tier. The best tier seen stays 3.
        Assert.Equal(3, Persisted(PersistedKey.BEST_SPECIAL_OFFFER_SEEN));
    }

    [Fact]
    public void FreeCoinsOfferReferralShareSurveyAndVideoThatPay()
    {
        // A remote value enabling video is present before StartGame fetches remote values.
        RemoteValues("{\"showVideo\": true}");
        StartGame();
        new GameObject("Canvas", typeof(RectTransform));
        var wallet = Wallet(0, 0);
        // The coins module as the shop scene holds it, under the scrolled content.
        var module = new GameObject("Coins", typeof(RectTransform));
        // The module stays inactive while its cards and texts are set, so its start sees them.
        module.SetActive(false);
        module.transform.SetParent(new GameObject("Content", typeof(RectTransform)).transform);
        var shop = module.AddComponent<ShopCoinsModuleController>();
        foreach (var card in new[] { "videoCard", "fbShareCard", "surveyCard", "referralCard", "blank1", "blank2" }) Set(shop, card, new GameObject(card));
        foreach (var text in new[] { "surveyReward", "videoReward", "referralReward" }) Set(shop, text, Make<Text>());
        module.SetActive(true);
        Frames(1);
        bool Shown(string card) => ((GameObject)Get(shop, card)).activeSelf;
        // At first the referral and survey cards show and the video card does not.
        Assert.True(Shown("referralCard") && Shown("surveyCard") && !Shown("videoCard"));
        Assert.Equal("+70", ((Text)Get(shop, "surveyReward")).text);
        Make<ReferralDialogController>(("rewardText", Make<Text>())).referralClicked();
        Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Name == "playerReferral");

        shop.showSurvey();
        Frames(2);
        Assert.Equal(70, wallet.GetCurrentCoins());
        // The survey pays 70 and then swaps its card for the video card.
        Assert.True(Shown("videoCard") && !Shown("surveyCard"));
        shop.showVideo();
        Frames(2);
        // The video pays 30 more, the default video reward, for 100 in all.
        Assert.Equal(100, wallet.GetCurrentCoins());
        var money = Singleton<MonetizationController>.Instance;
        money.surveyReceived("x,5");
        // A survey answer of "x,5" sets the reward to 50.
        Assert.Equal(50, money.getReward());
    }

    [Fact]
    public void ShortBalancesOpenTheMissingCurrencyDialogAndChangeNothing()
    {
        StartGame();
        var shop = Build<ShopNavigator>();
        var missing = (CoinsMissingDialog)Get(shop, "noCoinsDialog");
        var header = (Text)Get(missing, "header");
        var wallet = Wallet(200, 40);
        Build<DNAPurchaseCardController>(("dnaAmount", new ProInt(1000)), ("coinPrice", new ProInt(250))).clicked();
        ((ShopPurchaseConfirmationDialogController)Get(shop, "confirmationDialog")).confirm();
        // 200 coins are short of the 250 price. The missing currency dialog names coins.
        Assert.Equal("not enough coins!", header.text);

        header.text = "";
        new PersistedValue(PersistedKey.UNIT_CARDS.setSuffix(1), 0).setValue(10);
        var detail = (UnitDetailDialogController)Get(shop, "unitDetail");
        detail.showUnitDetail(UnitsSettings.getIUnit(1));
        detail.upgradePressed();
        // Unit 1 at level 1 with 10 cards cannot be upgraded with 40 DNA.
        Assert.Equal("not enough dna!", header.text);
        Assert.Equal((1, 10), (Singleton<UserProgressManager>.Instance.getUnitLevel(1), Singleton<UserProgressManager>.Instance.getUnitCards(1)));

        header.text = "";
        var capsuleDetail = (CapsuleDetailDialogController)Get(shop, "capsuleDetail");
        capsuleDetail.showPurchase(CapsuleSettings.getCapsuleType(3), 201);
        capsuleDetail.purchaseClicked();
        // A capsule priced 201 is one coin above the 200 held.
        Assert.Equal("not enough coins!", header.text);
        // None of the three attempts changed a balance or opened a capsule.
        Assert.Equal((200, 40), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));
        Assert.Null(UnityEngine.Object.FindObjectOfType<ContainerOpenedController>());
    }

    [Fact]
    public void UpgradeCostTablesAndWalletCaps()
    {
        var progress = Singleton<UserProgressManager>.Instance;
        var wallet = Wallet(999990, 9999990);
        wallet.AddCoins(20);
        wallet.AddDNA(20);
        wallet.SpendCoins(0);
        wallet.SpendDNA(-5);
        // Adding 20 stops at the caps, 999,999 coins and 9,999,999 DNA. Spending 0 or -5 leaves
        // the balances unchanged.
        Assert.Equal((999999, 9999999), (wallet.GetCurrentCoins(), wallet.GetCurrentDNA()));

        var needs = new[] { 2, 3, 4, 201 }.Select(id => (progress.getCardNeededToUpgrade(UnitsSettings.getIUnit(id)), progress.getDnaNeededToUpgrade(UnitsSettings.getIUnit(id))));
        // At level 0 every unit and equipment piece needs 1 card and no DNA.
        Assert.Equal(new[] { (1, 0), (1, 0), (1, 0), (1, 0) }, needs);
        progress.addUnitCards(201, 1);
        // One card at level 0 takes unit 201 to level 1, with 1 card held afterwards.
        Assert.Equal((1, 1), (progress.getUnitLevel(201), progress.getUnitCards(201)));
        foreach (var (id, level) in new[] { (2, 8), (3, 4), (4, 1) }) new PersistedValue(PersistedKey.UNIT_LEVEL.setSuffix(id), 0).setValue(level);
        // Costs grow with level: level 8 needs 2000 cards and 10,000 DNA, level 4 needs 20 and
        // 500, and level 1 needs 2 and 50.
        Assert.Equal(new[] { (2000, 10000), (20, 500), (2, 50) }, new[] { 2, 3, 4 }.Select(id => (progress.getCardNeededToUpgrade(UnitsSettings.getIUnit(id)), progress.getDnaNeededToUpgrade(UnitsSettings.getIUnit(id)))));
        progress.upgradeUnit(2);
        progress.upgradeUnit(2);
        Assert.True(progress.isUnitUpgradedToMax(2));
        // From level 8 the first upgrade reaches 9, the maximum. The second call leaves the level
        // at 9.
        Assert.Equal(9, progress.getUnitLevel(2));
    }
}
