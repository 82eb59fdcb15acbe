/*
 * Keeps the player's coins and DNA in persisted values and changes them only through the add and
 * spend methods. Each change raises onBalanceChanged, with true for coins and false for DNA.
 * initialise starts a Tapjoy balance polling loop and may grant starting coins.
 */
using System.Collections;
using UnityEngine;
using TapjoyUnity;
using System;

public class CurrencyManager : Singleton<CurrencyManager> {

	private PersistedValue coins;
    private PersistedValue dna;

    public Action<bool> onBalanceChanged;

    private void Awake()
    {
        coins = new PersistedValue(PersistedKey.COINS, 0);
        dna = new PersistedValue(PersistedKey.DNA, 500);
    }

    public void initialise()
    {
        StartCoroutine(updateBalancesRoutine());
        // Grants 75 coins only while Prolog is incomplete and the balance is 0, so the gift is
        // granted again only if the coins are back at zero.
        if(!Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog) && GetCurrentCoins() == 0)
        {
            AddCoins(75);
        }
    }

    /// <summary>
    /// Amounts below 1 are ignored. The balance is not checked here, so callers must confirm funds
    /// first.
    /// </summary>
    public void SpendCoins(int amount)
    {
        if (amount < 1) return;
        coins.setValue(coins.getValue() - amount);
        balanceChange(true);
    }

    public void AddCoins(int amount)
    {
        if (amount < 1) return;
        coins.setValue(coins.getValue() + amount);
        // Caps coins at 999999; for example, 999990 plus 50 stores 999999.
        if(coins.getValue() > 999999)
        {
            coins.setValue(999999);
        }
        balanceChange(true);
    }

    public int GetCurrentCoins()
    {
        return coins.getValue();
    }

    public void SpendDNA(int amount)
    {
        if (amount < 1) return;

        dna.setValue(dna.getValue() - amount);
        balanceChange(false);
    }

    public void AddDNA(int amount)
    {
        if (amount < 1) return;

        dna.setValue(dna.getValue() + amount);
        // DNA has its own, higher cap of 9999999.
        if (dna.getValue() > 9999999)
        {
            dna.setValue(9999999);
        }
        balanceChange(false);
    }

    public int GetCurrentDNA()
    {
        return dna.getValue();
    }

    /// <summary>
    /// Raises the same event as a real change, so listeners can react to a purchase attempt for the
    /// given currency.
    /// </summary>
    public void triedToPurchase(bool coins)
    {
        if (onBalanceChanged != null)
        {
            onBalanceChanged.Invoke(coins);
        }
    }

    public void balanceChange(bool coins)
    {
        if (onBalanceChanged != null)
        {
            onBalanceChanged.Invoke(coins);
        }
    }

    /// <summary>
    /// Requests the balance every 6 s. While a battle scene is loaded it waits in 20 s steps
    /// instead and resumes polling once the scene changes.
    /// </summary>
    private IEnumerator updateBalancesRoutine()
    {
        while (true)
        {
            TapjoyUnity.Tapjoy.GetCurrencyBalance();
            
            while(MainSceneManager.isBattleScene(MainSceneManager.getCurrentBuildIndex()))
            {
                yield return new WaitForSecondsRealtime(20f);
            }
            
            yield return new WaitForSecondsRealtime(6f);
        }
        
    }
}
