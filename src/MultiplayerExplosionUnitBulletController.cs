/*
 * Repeats the explosion base's trigger handling: while not impacted, it marks a hit and damages
 * any HealthCounter as DamageType.Bullet.
 */
using UnityEngine;

public class MultiplayerExplosionUnitBulletController : ExplosionUnitBulletController
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (impacted)
            return;
        hit = true;

        HealthCounter hc = other.gameObject.GetComponent<HealthCounter>();
        if (hc != null)
        {
            hc.getHit(this.damage, DamageType.Bullet);
        }
    }
}
