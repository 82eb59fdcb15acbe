/*
 * Applies this bullet's damage, always as bullet damage, to the hit object's HealthCounter if it
 * has one.
 */
using UnityEngine;

public class MultiplayerMultiBulletController : MultiUnitBulletController
{
    protected override void damageTarget(GameObject target)
    {
        HealthCounter health = target.GetComponent<HealthCounter>();
        if (health != null)
        {
            health.getHit(damage, DamageType.Bullet);
        }
    }
}
