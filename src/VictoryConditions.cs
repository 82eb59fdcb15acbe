/*
 * Decides when a mission is won, based on the level type read in MissionAwake. A deathmatch is won
 * when the enemy count falls below one, a destroy-machine level when all registered enemy machines
 * are destroyed, and a boss fight when OnBossKilled is called. RoundAwake subscribes to enemy
 * spawn and kill events and zeroes both counters, and OnDestroy unsubscribes. The count-based
 * paths mark the game won at once and call win after a delay; the won flag makes sure OnGameWon
 * runs once.
 */
using UnityEngine;

public class VictoryConditions : MonoBehaviour, MissionController
{
    public static VictoryConditions instance;

    // Level settings

    protected LevelSettings.LevelType type;
    // Level status
    protected bool won = false;

    /// <summary>
    /// Both counters return to zero in each RoundAwake, so registrations made before it are lost.
    /// </summary>
    protected int enemyUnitCount;
    private int enemyMachineCount;

    //@Override
    public void MissionAwake()
    {
        instance = this;
        init();
    }

    //@Override
    public virtual void RoundAwake()
    {
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemyKilled += OnEnemyKilled;
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemySpawned += OnEnemySpawn;
        enemyMachineCount = 0;
        enemyUnitCount = 0;
    }

    #region Events

    protected virtual void init()
    {
        type = LevelsSettings.getCurrentLevelSettings().type;
    }

    protected virtual void win()
    {
        if (won) { return; }

        won = true;
        MainGameController.instance.OnGameWon();
    }

    protected void checkDeathmatchVictory()
    {
        // Below one rather than zero, so a count pushed negative by kills without matching spawns
        // also wins.
        if (enemyUnitCount < 1)
        {
            // Marking the win at once makes deaths during the 2 s delay count as no loss.
            MainGameController.instance.SetAlreadyWon();
            Invoke("win", 2);
        }
    }

    protected virtual void OnDestroy()
    {
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemyKilled -= OnEnemyKilled;
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerEnemySpawned -= OnEnemySpawn;
    }
    #endregion

    #region VictoryMethods
    public virtual void OnBossKilled()
    {
        if (type == LevelSettings.LevelType.BOSS_FIGHT)
        {
            win();
        }
    }

    public void registerEnemyMachine()
    {
        enemyMachineCount++;
    }

    #region EventCallbackSpecific

    public void OnEnemySpawn(int id = -1)
    {
        enemyUnitCount++;
    }

    public virtual void OnEnemyKilled(int id = -1)
    {
        enemyUnitCount--;
        if (type == LevelSettings.LevelType.DEATHMATCH)
        {
            checkDeathmatchVictory();
        }
    }

    public virtual void OnEnemyCloningMachineDestroyed(GameObject machine)
    {
        enemyMachineCount--;
        if (type == LevelSettings.LevelType.DESTROY_MACHINE && enemyMachineCount < 1)
        {
            MainGameController.instance.SetAlreadyWon();
            // The camera moves to the last destroyed machine, and the win follows after 5 s.
            CameraController.instance.realtimeChangePosition(machine.transform.position.x);
            Invoke("win", 5f);
        }
    }
    #endregion

    //@Override
    public void RoundStart()
    {
        
    }


    #endregion
}
