/*
 * Pays for an enemy's death by spawning a dropped coin whose callback adds finalAmount to the
 * money.
 */
using UnityEngine;

#pragma warning disable CS0649 

public class EnemyRewarder : MonoBehaviour, Dieable
{
    [SerializeField]
    private int finalAmount;

    public void onDie(bool showAnimation = true)
    {
        reward();
    }

    public void onDieFinal()
    {
    }

    public void reward()
    {
        int id = -1;
        Character character = GetComponent<Character>();
        id = character.getUnitId();
        // A zero amount is replaced by the unit's configured reward and kept for later calls.
        if(finalAmount == 0)
            finalAmount = UnitsSettings.getUnit(id).UnitReward;
        // Without a UI manager coins always drop; with one, they drop only if it allows blue
        // coins.
        if (BaseUiManager.instance == null || BaseUiManager.instance.supportsDroppingBlueCoins())
        {
            spawnCoin();
        }
    }

    private void rewardPlayer()
    {
        MoneyManager.instance.addMoney(finalAmount);
    }

    private void spawnCoin()
    {
        DroppedCoinController coin = Singleton<CoinDropController>.Instance.getCoinDropObject();
        coin.initialise(rewardPlayer, transform);
    }
}
