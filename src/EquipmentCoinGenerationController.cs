/*
 * Spawns a coin pickup at generationPlace every interval seconds of round time, with a callback
 * that adds amount to the player's money. Start schedules the first generation, and FixedUpdate
 * reschedules from the current time before generating, so missed ticks are not caught up. Enemy
 * equipment never pays out, and death disables the component, which stops FixedUpdate.
 */
using UnityEngine;

public class EquipmentCoinGenerationController : MonoBehaviour, ISetEnemy, Dieable {

    [SerializeField]
    private Transform generationPlace;

    [SerializeField]
    private int interval;

    [SerializeField]
    private int amount;

    private bool enemy = false;

    private float currentGenTime;

    #region ENEMYSETTING

    public void SetAsEnemy()
    {
        enemy = true;
    }

    #endregion

    #region UNITY

    void Start()
    {
        currentGenTime = GameTimeController.instance.getCurrentRoundTime() + interval;
    }

    void FixedUpdate()
    {
        // Strict comparison: with interval 5 and a start time of 10, the first coins come on the
        // first physics step after round time 15.
        if (GameTimeController.instance.getCurrentRoundTime() > currentGenTime)
        {
            currentGenTime = GameTimeController.instance.getCurrentRoundTime() + interval;
            generateCoins();
        }
    }
    #endregion

    private void generateCoins()
    {
        if (!enemy && MainGameController.instance.CurrentRound > 1)//you don't earn from skip-and-die
        {
            DroppedCoinController coin = Singleton<CoinDropController>.Instance.getCoinDropObject();
            coin.initialise(rewardPlayer, generationPlace);
        }
    }

    private void rewardPlayer()
    {
        MoneyManager.instance.addMoney(amount);
    }

    public void onDie(bool showAnimation = true)
    {
        this.enabled = false;
    }

    public void onDieFinal()
    {
        
    }
}
