/*
 * Short-lived explosion that damages every HealthCounter entering its trigger while active. It
 * then impacts on the first physics step after any hit, or after at most three steps.
 */
using UnityEngine;

public class mExplosionFriendlyBulletController : mFriendlyBulletController
{
    private Collider2D collidr;
    private int currentFrameSpan;
    private bool hit;

    protected override void Awake()
    {
        base.Awake();
        collidr = GetComponent<Collider2D>();
    }

    public override void initializeFriendlyBullet(Transform start, bool doesDamage)
    {
        base.initializeFriendlyBullet(start, doesDamage);
        currentFrameSpan = 0;
        hit = false;
    }

    protected virtual void FixedUpdate()
    {
        if (impacted)
        {
            return;
        }
        currentFrameSpan++;
        // The count restarts at 0 on each launch: steps one and two pass, and the third reaches 3
        // and impacts even without a hit.
        if (hit || currentFrameSpan > 2)
        {
            impact();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        // Unlike the base class, a hit does not impact at once, so several targets can be damaged
        // in the same step.
        if (impacted || !doesDamage)
        {
            return;
        }
        hit = true;
        HealthCounter health = other.gameObject.GetComponent<HealthCounter>();
        if (health != null)
        {
            health.getHit(finalDamage, DamageType.Bullet);
        }
    }
}
