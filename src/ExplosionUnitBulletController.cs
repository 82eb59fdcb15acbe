/*
 * A brief area hit. Every collider entering the trigger while it is active takes damage. The
 * bullet impacts on the physics step after any hit, or on its third FixedUpdate when nothing was
 * hit.
 */
using UnityEngine;

public class ExplosionUnitBulletController : UnitBulletController
{
    private Collider2D collidr;
    private int currentFrameSpan;
    protected bool hit;

    protected override void Awake()
    {
        base.Awake();

        collidr = GetComponent<Collider2D>();
    }

    public override void initialize(Transform start)
    {
        base.initialize(start);
        currentFrameSpan = 0;
        hit = false;
    }

    protected virtual void FixedUpdate()
    {
        if(impacted)
            return;
        currentFrameSpan++;
        if (hit || currentFrameSpan > 2)
        {
            impact();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if(impacted)
            return;
        hit = true;

        HealthCounter hc = other.gameObject.GetComponent<HealthCounter>();
        if (hc != null)
        {
            // Applies DamageType.Bullet rather than the serialized damageType that the base
            // damageTarget uses.
            hc.getHit(this.damage, DamageType.Bullet);
        }
    }
}
