/*
 * Walks the boss with the gun on through the destinations array in order, at a constant speed.
 * FixedUpdate checks whether the current target x has been reached. Each arrival either starts
 * movement toward the next destination or, after the last one, stops the stage.
 */
using UnityEngine;

public class ContraptionBossWalkStage : BossStage
{

    private Rigidbody2D body;
    private UnitRotator rotator;

    [SerializeField]
    private float[] destinations;

    private int currentDestination;

    private bool runningRight;

    [SerializeField]
    private int speed;

    protected override void Awake()
    {
        base.Awake();
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
    }

    override public void startStage(){
        ContraptionBossController.instance.setGunEnabled();
        enabled = true;
        animator.SetBool( "running", true );
        // The destination index is reset so every run of the stage starts from the first
        // destination.
        currentDestination = 0;
        startMovement();
    }

    private void startMovement(){
        // Direction comes from the current x. Velocity is set once per leg and keeps its vertical
        // component.
        runningRight = transform.position.x < destinations[ currentDestination ];
        rotator.setFacingRight( runningRight, 1 );
        if( runningRight ){
            body.velocity = new Vector2( speed, body.velocity.y );
        }
        else {
            body.velocity = new Vector2( - speed, body.velocity.y );
        }
    }

    protected void FixedUpdate(){
        if( runningRight ){
            // Arrival means reaching or passing the destination in the direction of travel, e.g.
            // running right to 10 triggers at x >= 10. The return stops the left-hand check from
            // running in the same step after startMovement has changed the direction.
            if( transform.position.x >= destinations[ currentDestination ] ){
                destinationReached();
                return;
            }
        }
        if( !runningRight ){
            if( transform.position.x <= destinations[ currentDestination ] ){
                destinationReached();
            }
        }
    }

    private void destinationReached(){
        currentDestination++;
        // Past the last destination the stage ends instead of starting another leg.
        if( currentDestination >= destinations.Length ){
            stopStage();
        }
        else {
            startMovement();
        }
    }

    override protected void stopStage(){
        animator.SetBool( "running", false );
        body.velocity = new Vector2( 0, 0 );
        // Disabling the component stops FixedUpdate from checking destinations after the stage is
        // over.
        enabled = false;
        base.stopStage();
    }
}
