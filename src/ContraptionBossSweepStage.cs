/*
 * Runs a flying stage with the gun off. The boss sweeps to leftBound, rightBound, leftBound again
 * and then finalPosition. It then drops under restored gravity, plays the overheat animation for
 * overheatDuration, waits 0.5 s and ends the stage. Gravity is zeroed in startStage for the whole
 * run of sweeps, so between sweeps the body keeps whatever velocity the last sweep left.
 */
using UnityEngine;
using System.Collections;

public class ContraptionBossSweepStage : BossStage
{
    [SerializeField]
    private float flightHeight;
    [SerializeField]
    private float flightSpeed;
    [SerializeField]
    private float ascendSpeed;
    [SerializeField]
    private float leftBound;
    [SerializeField]
    private float rightBound;

    override public void startStage(){
        enabled = true;
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
        body.gravityScale = 0f;
        StartCoroutine( sweepingRoutine() );
    }

    override protected void stopStage(){
        base.stopStage();
        enabled = false;
    }

    private Rigidbody2D body;
    private UnitRotator rotator;

    [SerializeField]
    private float finalPosition;

    [SerializeField]
    private float overheatDuration;

    private IEnumerator sweepingRoutine() {
        ContraptionBossController.instance.setGunDisabled();
        yield return sweepToPositionRoutine( leftBound );
        yield return sweepToPositionRoutine( rightBound );
        yield return sweepToPositionRoutine( leftBound );
        yield return sweepToPositionRoutine( finalPosition );
        // Gravity returns only after the last sweep, so the boss falls to the ground during the
        // overheat animation.
        body.gravityScale = 1f;
        animator.SetBool( "sweeping", false );
        animator.SetBool( "overheat", true );
        yield return new WaitForSeconds( overheatDuration );
        animator.SetBool( "overheat", false );
        yield return new WaitForSeconds(.5f);
        stopStage();
    }

    /// <summary>
    /// Each sweep waits 0.5 s and rises straight up to flightHeight if it is below it. It then
    /// accelerates horizontally toward position while its vertical speed weaves between -0.7 and
    /// 0.7, and finally faces back the way it came.
    /// </summary>
    private IEnumerator sweepToPositionRoutine( float position ) {
        animator.SetBool( "running", false );
        yield return new WaitForSeconds( 0.5f );
        bool flyingRight = transform.position.x < position;
        animator.SetBool( "sweeping", true );
        rotator.setFacingRight( flyingRight, 1 );

        while( transform.position.y < flightHeight ){
            body.velocity = new Vector2( 0, ascendSpeed );
            yield return null;
        }

        float velocityY = 0.7f;
        // Horizontal speed starts from the current value, which is 0 after a vertical climb, and
        // grows by flightSpeed/2.5 per second. For example, with flightSpeed 5 it gains 2 per
        // second and reaches full speed after 2.5 s.
        float velocityX = Mathf.Abs( body.velocity.x);
        
        bool flyingDown = true;

        while(
            flyingRight && transform.position.x < position ||
            ( !flyingRight && transform.position.x > position )
        ) {
            velocityY += flyingDown ? -Time.deltaTime : Time.deltaTime;
            // The weave bounds are ±0.7, a smaller swing than the ±1 of the combat stage flight.
            if( ( flyingDown && velocityY < -0.7f ) || ( !flyingDown && velocityY > 0.7f ) ){
                flyingDown = !flyingDown;
            }
            if( velocityX < flightSpeed ){
                velocityX += Time.deltaTime * (flightSpeed/2.5f);
            }
            body.velocity = new Vector2( flyingRight ? velocityX : -velocityX, velocityY );
            yield return null;
        }
        // Horizontal motion stops but vertical speed is kept. With zero gravity the boss drifts
        // vertically at that speed until the next sweep sets its velocity.
        body.velocity = new Vector2( 0, velocityY );
        rotator.setFacingRight( !flyingRight, 1 );
    }
}
