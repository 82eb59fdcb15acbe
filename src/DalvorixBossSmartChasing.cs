/*
 * Adjusts a distance-keeping chase for this boss. It jumps only when the target is within
 * desiredMaxXDistance horizontally, with a jump speed derived from the height difference. While
 * moving away it retreats normally until changeDirectionTime has built up, then picks one side and
 * keeps running that way. The retreat timer counts down again whenever the boss is not retreating.
 */
using UnityEngine;

public class DalvorixBossSmartChasing : EnemySmartDistanceKeepingChasing {

    [SerializeField]
    private float changeDirectionTime;
    private float currentMovingAwayTime;
    private bool hasChangedDirection;
    private bool runningAwayRight;

    override protected bool shouldJump()
    {
        bool res = base.shouldJump();
        if( !res ){
            return false;
        }
        // This horizontal-distance filter applies on top of the base jump decision.
        if( Mathf.Abs( target.transform.position.x - transform.position.x ) > desiredMaxXDistance ){
            return false;
        }
        return true;
    }

    override protected void jump(){
        base.jump();
        body.velocity = new Vector2( body.velocity.x, getJumpSpeed() );
    }

    private float getJumpSpeed(){
        // Jump speed is the square root of the height gap times jumpSpeed; e.g. a gap of 2 with
        // jumpSpeed 18 gives sqrt(36) = 6.
        return Mathf.Sqrt( ( target.transform.position.y - transform.position.y ) * jumpSpeed );
    }

    override protected void moveAway(){
        if( currentMovingAwayTime < changeDirectionTime ){
            base.moveAway();
            currentMovingAwayTime += Time.fixedDeltaTime;
        }
        else {
            if( !hasChangedDirection ){
                hasChangedDirection = true;
                // The side is chosen once per switch: the boss runs right when it is left of the
                // target, that is toward and past the target instead of away from it.
                runningAwayRight = transform.position.x < target.transform.position.x;
            }
            if( runningAwayRight ){
                runRight();
            }
            else {
                runLeft();
            }
        }
    }

    override protected bool shouldMoveAway()
    {
        bool res = base.shouldMoveAway();
        // The timer falls by fixedDeltaTime on every call that is not retreating, at the same rate
        // it rose. Clearing hasChangedDirection makes the next switch choose its side afresh.
        if( !res && currentMovingAwayTime > 0f ){
            currentMovingAwayTime -= Time.fixedDeltaTime;
            hasChangedDirection = false;
        }
        return res;
    }
}
