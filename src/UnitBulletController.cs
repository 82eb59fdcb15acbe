/*
 * A bullet that damages what it hits. On a trigger entry while not impacted, any HealthCounter on
 * the other object takes damage of the serialized type, and then the bullet impacts. Range
 * modification does nothing at this level.
 */
using UnityEngine;

public abstract class UnitBulletController : BulletController, ISetEnemy
{
    [SerializeField]
    protected float damage;

    protected bool isEnemy;

    public override void initialize(Transform start)
    {
        base.initialize(start);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(impacted)
            return;
        damageTarget(other.gameObject);
        impact();
    }

    public virtual void modifyBulletDamage(float modifier)
    {
        // Multipliers compound: two calls with 1.5 turn 10 damage into 22.5.
        this.damage *= modifier;
    }

    public virtual void modifyBulletRange(float modifier)
    {

    }

    protected virtual void damageTarget(GameObject target)
    {
        HealthCounter hc = target.GetComponent<HealthCounter>();
        if (hc != null)
        {
            hc.getHit(this.damage, damageType);
        }
    }

    public void SetAsEnemy()
    {
        this.isEnemy = true;
    }
}
