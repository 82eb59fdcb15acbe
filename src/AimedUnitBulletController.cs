/*
 * Launches the bullet along the start transform's right direction at a constant speed, and calls
 * the base impact once its planar distance from the launch point exceeds maxDistance; the range
 * multiplier scales that limit.
 */
using UnityEngine;

public class AimedUnitBulletController : UnitBulletController
{
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected float maxDistance;

    private Vector3 startPlace;

    public override void initialize(Transform start)
    {
        base.initialize(start);

        Vector2 start_velocity = new Vector2(transform.right.x, transform.right.y);
        start_velocity *= speed;
        getBody().velocity = start_velocity;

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
        // Only x and y count, so a z offset never adds to the distance; for example, 3 right and 4
        // up gives 5.
        float dist = Mathf.Pow(transform.position.x - startPlace.x, 2) + Mathf.Pow(transform.position.y - startPlace.y, 2);
        dist = Mathf.Sqrt(dist);
        if (dist > maxDistance)
        {
            impact();
        }
    }

    public override void modifyBulletRange(float modifier)
    {
        this.maxDistance *= modifier;
    }
}
