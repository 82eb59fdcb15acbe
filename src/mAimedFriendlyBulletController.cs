/*
 * Bullet that flies straight along its facing at a fixed speed. It impacts on its own once it gets
 * farther than maxDistance from its launch point, which is checked on every physics step until it
 * has impacted.
 */
using UnityEngine;

public class mAimedFriendlyBulletController : mFriendlyBulletController
{
    [SerializeField] private float speed;
    [SerializeField] protected float maxDistance;

    private Vector3 startPlace;

    public override void initializeFriendlyBullet(Transform start, bool doesDamage)
    {
        base.initializeFriendlyBullet(start, doesDamage);
        // Only the x and y of transform.right are used, so the speed equals speed only while the
        // facing lies in the plane.
        Vector2 newVelocity = new Vector2(transform.right.x, transform.right.y);
        newVelocity *= speed;

        getBody().velocity = newVelocity;

        startPlace = transform.position;
    }

    protected virtual void FixedUpdate()
    {
        if (impacted)
        {
            return;
        }
        checkMaxDistance();
    }

    protected virtual void checkMaxDistance()
    {
        // This is the planar distance from the launch point: a start of (0,0) and a position of
        // (3,4) give 5, which impacts if maxDistance is below 5.
        float distancePassed = Mathf.Pow(transform.position.x - startPlace.x, 2) + Mathf.Pow(transform.position.y - startPlace.y, 2);
        distancePassed = Mathf.Sqrt(distancePassed);
        if (distancePassed > maxDistance)
        {
            impact();
        }
    }
}
