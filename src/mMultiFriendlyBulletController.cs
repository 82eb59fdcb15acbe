/*
 * Bullet that fans out into child bullets. Each launch activates every child at the start position
 * and initializes it with the same damage flag. It then schedules its own deinitialize after
 * deinitTimeout.
 */
using UnityEngine;

public class mMultiFriendlyBulletController : mFriendlyBulletController
{
    [SerializeField]
    private mFriendlyBulletController[] bullets;

    public override void initializeFriendlyBullet(Transform start, bool doesDamage)
    {
        base.initializeFriendlyBullet(start, doesDamage);
        foreach (mFriendlyBulletController child in bullets)
        {
            child.gameObject.SetActive(true);
            child.transform.position = start.position;
            // Only the child's position is moved to the start point, so each child keeps its own
            // rotation.
            child.initializeFriendlyBullet(child.transform, doesDamage);
        }
        Invoke("deinitialize", deinitTimeout);
    }

    public override void halveDamage()
    {
        // Only the children are halved, and this object's own finalDamage is left as it is.
        foreach (mFriendlyBulletController child in bullets)
        {
            child.halveDamage();
        }
    }

    protected override void deinitialize()
    {
        base.deinitialize();
    }
}
