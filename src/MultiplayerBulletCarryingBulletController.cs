/*
 * Same carrying bullet, but damage is always applied as DamageType.Bullet instead of the
 * serialized damage type.
 */
using UnityEngine;

public class MultiplayerBulletCarryingBulletController : BulletCarryingAimedUnitBulletController
{
    protected override void damageTarget(GameObject target)
    {
        HealthCounter hc = target.GetComponent<HealthCounter>();
        if (hc != null)
        {
            hc.getHit(this.damage, DamageType.Bullet);
        }
    }
}
