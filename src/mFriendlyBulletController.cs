/*
 * Base for player-side bullets. Initialization copies the configured damage into finalDamage and
 * stores whether this shot deals damage. On trigger contact the bullet damages the target if
 * allowed and then impacts. Contacts after the first impact are ignored.
 */
using UnityEngine;

public abstract class mFriendlyBulletController : BulletController
{
    [SerializeField] private float damage;
    protected float finalDamage;
    protected bool doesDamage;

    public virtual void initializeFriendlyBullet(Transform start, bool doesDamage)
    {
        base.initialize(start);
        // finalDamage restarts from damage on every launch, which clears any earlier halving.
        finalDamage = damage;
        this.doesDamage = doesDamage;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Bullet hits a target");
        if (impacted)
        {
            Debug.Log("Already impacted?");
            return;
        }

        if (doesDamage)
        {
            Debug.Log("Does damage");
            damageTarget(other.gameObject);
        }
        else
        {
            Debug.Log("Does NOT damage");
        }

        Debug.Log("Should impact now");
        impact();
    }

    protected virtual void damageTarget(GameObject target)
    {
        HealthCounter health = target.GetComponent<HealthCounter>();
        if (health != null)
        {
            health.getHit(finalDamage, DamageType.Bullet);
        }
    }

    public virtual void modifyBulletDamage(float modifier)
    {
        // Both values are scaled, so the change holds for the current shot and for all later
        // launches.
        damage *= modifier;
        finalDamage *= modifier;
    }

    public virtual void halveDamage()
    {
        // Only the current shot is halved.
        finalDamage /= 2;
    }
}
