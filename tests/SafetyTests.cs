/*
 * Exercises the anticheat ban rules: balances above the caps at login, shop upgrades reported
 * below their price, skirmish unit picks and skirmish starting money. Each case clears the static
 * ban flag, runs one action, lets three frames pass and reads the flag back. A case passes or
 * fails on its own, whatever earlier cases did.
 */
using System;
using PlayFab;
using UnityEngine;
using Xunit;

public class SafetyTests : GameTest
{
    /// <summary>
    /// The flag is static and stays set after a ban, so it is cleared first. The three frames give
    /// handlers that run later in the frame loop time to raise it.
    /// </summary>
    static bool Bans(Action action)
    {
        MainMenuNavigator.banned = false;
        action();
        Frames(3);
        return MainMenuNavigator.banned;
    }

    static void SetBalance(int coins, int dna)
    {
        new PersistedValue(PersistedKey.COINS, 0).setValue(coins);
        new PersistedValue(PersistedKey.DNA, 0).setValue(dna);
    }

    [Fact]
    public void CoinsOverCapAtLoginBanOnServerAndWipePrefs()
    {
        // 1,000,000 coins is one over 999,999, the largest coin balance the next test shows
        // passing.
        SetBalance(1000000, 500);
        StartGame();
        Assert.True(MainMenuNavigator.banned);
        // The ban is stored on the one server account that StartGame created. The local coins and
        // the stored account id are wiped too.
        Assert.True(Assert.Single(PlayFabTitle.Accounts).Value.Banned);
        Assert.Equal(0, Persisted(PersistedKey.COINS));
        Assert.Null(new PersistedProString("akountdevajsid").getValue());
    }

    [Fact]
    public void BanRulesForLoginBalancesUpgradesAndSkirmish()
    {
        Singleton<AnticheatingManager>.Instance.initialise();
        Action login = () => Singleton<PlayfabManager>.Instance.loginWithDevice("a1", (ok, error) => { });
        // 999,999 coins and 9,999,999 DNA are the highest balances that still pass. One more DNA,
        // 10,000,000, bans even with 0 coins.
        SetBalance(999999, 9999999);
        Assert.False(Bans(login));
        SetBalance(0, 10000000);
        Assert.True(Bans(login));

        var hub = Singleton<GlobalCallbacksManager>.Instance;
        // The shop event carries (unit id, price, level). Unit 1 reaching level 2 at 20 passes,
        // while 19 bans.
        Assert.False(Bans(() => hub.unitUpgradedShop(1, 20, 2)));
        Assert.True(Bans(() => hub.unitUpgradedShop(1, 19, 2)));
        // Unit 16 with 1 and unit 11 with 2 pass. Units 10, 12, 13 and 16 with 2 ban.
        Assert.False(Bans(() => hub.multiplayerUnitSelected(16, 1)));
        Assert.False(Bans(() => hub.multiplayerUnitSelected(11, 2)));
        foreach (int unit in new[] { 10, 12, 13, 16 }) Assert.True(Bans(() => hub.multiplayerUnitSelected(unit, 2)));

        var money = Make<MoneyManager>();
        // MissionAwake runs before setMoney. Starting money of 1000 passes at skirmish start, and
        // 1001 bans.
        money.MissionAwake();
        money.setMoney(1000);
        Assert.False(Bans(() => hub.skirmishMissionAwake(false, false)));
        money.setMoney(1001);
        Assert.True(Bans(() => hub.skirmishMissionAwake(false, false)));
    }
}
