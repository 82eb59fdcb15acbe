using System;
using UnityEngine;

/*
 * Object that is added to enemy machine that player has to destroy in skirmish
 * Notifies VictoryConditions that machine was destroyed when it happens
 * Simultaneously gives command to Dalvorix to flee away
 */
public class EnemyDestroyableMachineController : MonoBehaviour, Dieable, NewShootTargetListener {
	
	[SerializeField] private Animator animator;
    [SerializeField] private GameObject healthBar;
    [SerializeField] private DalvorixController dalvorix;

    // Use this for initialization
    private void Start () {
        // Registering in Start lets victory conditions count every machine before any machine can
        // be destroyed.
        VictoryConditions.instance.registerEnemyMachine();
        SetLevel(MainGameController.instance.getEnemiesLevel());
    }

    private void SetLevel(int level)
    {
        // Passing true includes inactive children, so disabled parts are scaled as well.
        IUnitLevelScalable[] scalables = GetComponentsInChildren<IUnitLevelScalable>(true);
        for (int i = 0; i < scalables.Length; i++)
        {
            scalables[i].setLevel(level);
        }
    }

    public void onDie(bool showAnimation = true) {
        healthBar.SetActive(false);
        // Victory is reported before the animation plays, without waiting for it to finish.
        VictoryConditions.instance.OnEnemyCloningMachineDestroyed(base.gameObject);
        if (animator != null) {
            animator.enabled = true;
            animator.SetBool("destroyed", true);
            // Spawning stops only when the animator's object also carries a spawn machine.
            if (animator.gameObject.GetComponent<EnemySpawnMachineController>() != null) {
                animator.gameObject.GetComponent<EnemySpawnMachineController>().stopSpawning();
            }
        }
    }
    /// <summary>
    /// The collider is turned off only in the final death step, so hits still register while the
    /// death animation plays.
    /// </summary>
    public void onDieFinal ()
    {
        GetComponent<Collider2D>().enabled = false;
    }

    /// <summary>
    /// Any new shoot target makes Dalvorix flee.
    /// </summary>
    public void newTarget(ShootableTarget target)
    {
        dalvorixFlee();
    }

    public void dalvorixFlee()
    {
        if (dalvorix != null)
        {
            dalvorix.flee();
            // Clearing the reference makes every later call do nothing, so flee runs only once.
            dalvorix = null;
        }
    }
}
