/*
 * Sets up a Character as an enemy. On Awake and again on Start it flags every ISetEnemy component
 * in its hierarchy, including inactive ones. On Start it also reports the spawn and pushes the
 * current enemy level to all IUnitLevelScalable children. On death it turns off its collider, sets
 * the dead animation flag and reports the kill.
 */
using UnityEngine;

public class EnemyUnitController : Character
{
    protected override void Awake()
    {
        base.Awake();

        animator = GetComponent<Animator>();
        setEnemy();
    }

    protected virtual void Start()
    {
        Singleton<GlobalCallbacksManager>.Instance.singleplayerEnemySpawned(getUnitId());
        setLevel(MainGameController.instance.getEnemiesLevel());

        setEnemy();
    }

    private void setLevel(int level)
    {
        // The true argument includes inactive children, so parts enabled later also get the level.
        IUnitLevelScalable[] scalables = GetComponentsInChildren<IUnitLevelScalable>(true);
        for(int i=0; i<scalables.Length; i++)
        {
            scalables[i].setLevel(level);
        }
    }

    private void setEnemy()
    {
        ISetEnemy[] sets = GetComponentsInChildren<ISetEnemy>(true);
        for (int i = 0; i < sets.Length; i++)
        {
            sets[i].SetAsEnemy();
        }
    }

    public override void onDie(bool showAnimation = true)
    {
        base.onDie();

        // With the collider off, the dead body no longer takes part in collisions.
        GetComponent<Collider2D>().enabled = false;
        animator.SetBool("dead", true);

        Singleton<GlobalCallbacksManager>.Instance.singleplayerEnemyKilled(getUnitId());
    }
}
