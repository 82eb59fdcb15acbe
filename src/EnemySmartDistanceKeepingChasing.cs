/*
 * Changes what happens after the target is reached. While the x gap is below minXDistance the unit
 * runs directly away, and otherwise it stands still. In both cases it turns to face the target
 * afterwards.
 */
using UnityEngine;

public class EnemySmartDistanceKeepingChasing : EnemySmartChasing
{
    [Header("Distance keeping:")]
    [SerializeField] float minXDistance = default;

    public void SetDistance(float minDistance)
    {
        minXDistance = minDistance;
    }

    protected override void chased()
    {
        if (shouldMoveAway())
        {
            moveAway();
        }
        else
        {
            stopRunning();
        }

        turnToTarget();
    }

    protected virtual bool shouldMoveAway()
    {
        if (Mathf.Abs(target.transform.position.x - transform.position.x) < minXDistance)
        {
            return true;
        }

        return false;
    }

    protected virtual void moveAway()
    {
        // When the unit and the target share the same x, it runs right.
        if (transform.position.x < target.transform.position.x)
        {
            runLeft();
        }
        else
        {
            runRight();
        }
    }
}
