/*
 * On impact, activates a second bullet and launches it from this bullet's final position and
 * rotation; damage multipliers are passed on to that carried bullet as well.
 */
using UnityEngine;

public class BulletCarryingAimedUnitBulletController : AimedUnitBulletController
{
    [SerializeField] private UnitBulletController carriedBullet;

    protected override void impact()
    {
        base.impact();
        
        carriedBullet.gameObject.SetActive(true);
        carriedBullet.initialize(transform);
    }

    public override void modifyBulletDamage(float modifier)
    {
        base.modifyBulletDamage(modifier);
        carriedBullet.modifyBulletDamage(modifier);
    }
}
