using UnityEngine;

/*
 * Improvement of MachineHealthCounter that specifies the object as enemy
 */
public class EnemyMachineHealthCounter : MachineHealthCounter {
    protected override void Start()
    {
        base.Start();
        ISetEnemy[] sprites = healthBar.gameObject.GetComponentsInChildren<ISetEnemy>(true);
        foreach (ISetEnemy setEnemy in sprites)
        {
            setEnemy.SetAsEnemy();
        }
    }

    public override void getHit(float damage, DamageType type = DamageType.Bullet)
    {
        // The incoming damage type is ignored and every hit is passed on as Bullet.
        base.getHit(damage, DamageType.Bullet);
        // Dalvorix flees once health falls to half or below; with a maximum of 100 that happens
        // at 50.
        if (maxHealth / 2f >= currentHealth)
        {
            GetComponent<EnemyDestroyableMachineController>().dalvorixFlee();
        }
    }
}
