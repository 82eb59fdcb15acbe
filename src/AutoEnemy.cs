/*
 * In offline mode only, marks every child component that implements ISetEnemy as an enemy and,
 * when a MainGameController exists, gives every IUnitLevelScalable child the enemies level. Set
 * runs from both Awake and Start, so children receive these calls twice.
 */
using UnityEngine;

public class AutoEnemy : MonoBehaviour {

    public AutoEnemy()
    {

    }

    void Awake()
    {
        Set();
    }

    void Start()
    {

        Set();

    }

    private void Set()
    {
        if (!mNetworkBehaviour.OFFLINE_MODE)
        {
            return;
        }

        // The true argument includes inactive children, so disabled parts are set up as well.
        ISetEnemy[] enemies = GetComponentsInChildren<ISetEnemy>(true);
        foreach (ISetEnemy enemy in enemies)
        {
            enemy.SetAsEnemy();
        }



        if (MainGameController.instance != null)
        {
            int level = MainGameController.instance.getEnemiesLevel();
            IUnitLevelScalable[] levelScalables = GetComponentsInChildren<IUnitLevelScalable>(true);
            foreach (IUnitLevelScalable scalable in levelScalables)
            {
                scalable.setLevel(level);
            }
        }
    }
}
