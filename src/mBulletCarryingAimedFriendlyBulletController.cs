/*
 * Aimed bullet that, on impact, activates a child bullet and launches it from its own transform
 * with the same damage flag.
 */
using UnityEngine;

public class mBulletCarryingAimedFriendlyBulletController : mAimedFriendlyBulletController
{
    [SerializeField]
    private mFriendlyBulletController carriedBullet;
    private bool halvedDamage = false;

    protected override void impact()
    {
        base.impact();
        carriedBullet.gameObject.SetActive(true);
        carriedBullet.initializeFriendlyBullet(transform, doesDamage);
        // A halving received before impact is passed on, because the child's initialization resets
        // its damage.
        if (halvedDamage)
        {
            carriedBullet.halveDamage();
        }
    }

    public override void halveDamage()
    {
        base.halveDamage();
        halvedDamage = true;
    }
}
