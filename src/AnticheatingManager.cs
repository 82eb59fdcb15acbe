/*
 * Subscribes to login, skirmish, unit-selection and shop-upgrade events, and calls ban whenever a
 * checked value crosses a fixed limit. initialise must run before those events fire, because it is
 * what attaches every handler. Each handler only reads values and hands off to ban. ban marks the
 * menu as banned, leaves any room and returns to scene 0 when not already there, asks PlayFab to
 * ban the account, and wipes all PlayerPrefs.
 */
using System;
using UnityEngine;

public class AnticheatingManager : Singleton<AnticheatingManager>
{
    public void initialise()
    {
        Singleton<PlayfabManager>.Instance.onLoggedIn += onUserLoggedIn;

        Singleton<GlobalCallbacksManager>.Instance.onSkirmishMissionAwake += skirmishStarted;

        Singleton<GlobalCallbacksManager>.Instance.onMultiplayerUnitSelected += skirmishUnitSelected;
        Singleton<GlobalCallbacksManager>.Instance.onUnitUpgradedShop += unitUpgraded;
    }

    /// <summary>
    /// A reported upgrade price below 20 triggers a ban; a price of 20 or more passes.
    /// </summary>
    private void unitUpgraded(int unitId, int price, int level)
    {
        if (price < 20)
        {
            ban();
        }
    }

    private void skirmishUnitSelected(int unitId, int round)
    {
        // Only round 2 is checked: unit ids 16, 10, 12 and 13 each lead to a ban, and any other id
        // or round does nothing.
        if (round == 2)
        {
            if (unitId == 16)
            {
                ban();
            }
            else if (unitId == 10)
            {
                ban();
            }
            else if (unitId == 12)
            {
                ban();
            }
            else if (unitId == 13)
            {
                ban();
            }
        }
    }

    private void skirmishStarted(bool arg1, bool arg2)
    {
        // Money above 1000 at skirmish start bans; exactly 1000 passes.
        if (MoneyManager.instance.getMoney() > 1000)
        {
            ban();
        }
    }

    private void onUserLoggedIn()
    {
        checkUnusualCurrency();
    }

    private void checkUnusualCurrency()
    {
        // Coins are checked first, and DNA only when coins are within their limit, so ban runs at
        // most once per login.
        if (Singleton<CurrencyManager>.Instance.GetCurrentCoins() > 999999)
        {
            ban();
        }
        else if (Singleton<CurrencyManager>.Instance.GetCurrentDNA() > 9999999)
        {
            ban();
        }
    }

    public void ban()
    {
        Debug.Log("banán");

       MainMenuNavigator.banned = true;

        // Build index 0 is treated as the menu scene; from any other scene the connection is
        // closed before switching to it.
        if (MainSceneManager.getCurrentBuildIndex() != 0)
        {
            if (ConnectionController.getInstance() != null)
            {
                ConnectionController.getInstance().LeaveRoomAndCancelMatchmaking(false);
                ConnectionController.getInstance().exit();
            }
            MainSceneManager.changeScene(0);
        }

        // Any exception from the ban request is swallowed, so the PlayerPrefs wipe below still
        // runs.
        try
        {
            Singleton<PlayfabManager>.Instance.banYourself();
        }
        catch (Exception)
        {
        }

        PlayerPrefs.DeleteAll();
    }
}
