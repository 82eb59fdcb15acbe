/*
 * Adds a retreat to the x-axis chaser. Once the unit has reached its target, or chasing is
 * switched off, it starts backing away whenever the target's x gap falls below runAwayDistance.
 * The runningAway flag then sends each physics step to moveAway instead of the distance check.
 */
using UnityEngine;

public class EnemyDistanceKeepingUnitChasing : EnemyUnitChasing
{
    [SerializeField] [Range(0.5f, 25f)] private float runAwayDistance = default;

    private bool runningAway = false;


    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if((isChasing() && !runningAway && chasen) || (isChasing() && !runningAway && !shouldChase))
        {
            checkMinimalDistance();
        }
        else if(runningAway)
        {
            moveAway();
        }             
    }

    private void checkMinimalDistance()
    {
        float distance = target.transform.position.x - transform.position.x;
        if (Mathf.Abs(distance) < runAwayDistance)
        {
            runningAway = true;
        }       
    }

    private void moveAway()
    {
        // The 1.1 factor sets where the retreat stops. With runAwayDistance 4, retreat starts
        // below 4 and stops only once the gap passes 4.4, so the unit does not flip between states
        // every step.
        if (isChasing() && Mathf.Abs(target.transform.position.x - transform.position.x) <= runAwayDistance * 1.1f)
        {
            if (target.transform.position.x > transform.position.x)
            {
                moveLeft();
            }
            else
            {
                moveRight();
            }
        }
        else
        {
            // Losing the target also ends the retreat here, because isChasing returns false.
            runningAway = false;
            unsetRunningAnim();
        }
    }
}
