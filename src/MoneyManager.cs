/*
 * Holds the in-mission coin balance, mirrors it to the money text and stores it in a persisted
 * value at every round start, so an offline mission resumed from a save gets its balance back.
 * MissionAwake must run first, because it sets instance and creates savedMoney.
 */
using UnityEngine;

public class MoneyManager : MonoBehaviour, MissionController
{
    
    public static MoneyManager instance;
    
    private PersistedValue savedMoney;//if a user closes the app mid game because of low battery or anything, he should get his money back as well

    private ProInt money = new ProInt(0);

    public void MissionAwake()
    {
        instance = this;
        savedMoney = new PersistedValue(PersistedKey.SAVED_BLU_COINS, 0);

        // The balance is restored only in offline mode with a save for this scene; otherwise it
        // starts at 0.
        if (mNetworkBehaviour.OFFLINE_MODE && Singleton<GameSavingManager>.Instance.hasSave(MainSceneManager.getCurrentBuildIndex()))
        {
            money.setValue(savedMoney.getValue());
        }
    }

    public void RoundStart()
    {
        // Setting the balance to itself pushes it to the money text before it is persisted.
        setMoney(getMoney());
        savedMoney.setValue(getMoney());
    }

    public void RoundAwake()
    {
        
    }

    /// <summary>
    /// Unlike setMoney, adding also raises the ingameMoneyAdded callback.
    /// </summary>
    public void addMoney(int amount)
    {
        setMoney(money.getValue() + amount);
        Singleton<GlobalCallbacksManager>.Instance.ingameMoneyAdded();
    }

    public void setMoney(int amount)
    {
        money.setValue(amount);
        if (newMoneyTextManager.instance != null)
        {
            newMoneyTextManager.instance.setMoney(amount);
        }
    }

    public int getMoney()
    {
        return money.getValue();
    }
}
