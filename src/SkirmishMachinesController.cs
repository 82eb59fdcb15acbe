/*
 * Prepares the two cloning machines in the scene and exposes them through a static instance: the
 * right one is the defender's and the left one the attacker's. On Start the host passes true, so
 * the right machine's ISetEnemy children, inactive ones included, are marked as enemy. Its
 * level-scalable parts take the coplayer's cloning-machine level, while the left machine's take
 * the local player's. For the peer the two sides are reversed.
 */
using UnityEngine;

public class SkirmishMachinesController : MonoBehaviour
{

    [SerializeField] private GameObject leftMachine;
    [SerializeField] private GameObject rightMachine;

    public static SkirmishMachinesController instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetMachines(ConnectionController.getInstance().isHost());
    }

    public void setMachinesInvulnerable()
    {
        // Only the right, defender machine's health counter is disabled.
        rightMachine.GetComponent<HealthCounter>().enabled = false;
    }

    public GameObject getDefenderMachine()
    {
        return rightMachine;
    }

    public GameObject getAttackerMachine()
    {
        return leftMachine;
    }

    private void SetMachines(bool playerLeft)
    {
        GameObject playerMachine = playerLeft ? rightMachine : leftMachine;
        GameObject enemyMachine = !playerLeft ? rightMachine : leftMachine;
        ISetEnemy[] childrenToSetEnemy = playerMachine.GetComponentsInChildren<ISetEnemy>(true);
        for(int i = 0; i < childrenToSetEnemy.Length; i++)
        {
            childrenToSetEnemy[i].SetAsEnemy();
        }

        IUnitLevelScalable[] playerScalables = playerMachine.GetComponentsInChildren<IUnitLevelScalable>(true);
        foreach (IUnitLevelScalable scalable in playerScalables)
        {
            scalable.setLevel(ConnectionController.getInstance().getCoplayer().CloningMachineLevel);
        }

        IUnitLevelScalable[] enemyScalables = enemyMachine.GetComponentsInChildren<IUnitLevelScalable>(true);
        foreach (IUnitLevelScalable scalable in enemyScalables)
        {
            scalable.setLevel(Singleton<UserProgressManager>.Instance.getMpCloningMachineLevel());
        }

    }

}
