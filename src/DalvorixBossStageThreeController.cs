/*
 * Runs a stage where the boss runs to leverPosition, turns left and plays the lever animation.
 * After 0.35 s it switches the lever object on and opens every cage in cages. It then waits 2.5 s
 * and ends the stage.
 */
using UnityEngine;
using System.Collections;

public class DalvorixBossStageThreeController : DalvorixBossStage {

    [SerializeField]
    private float runSpeed;

    [SerializeField]
    private float leverPosition;

    [SerializeField]
    private GameObject lever;

    [SerializeField]
    private EnemyCageController[] cages;

    private UnitRotator rotator;
    private Rigidbody2D body;

    protected override void Awake()
    {
        rotator = GetComponent<UnitRotator>();
        body = GetComponent<Rigidbody2D>();
        base.Awake();
    }

    override public void startStage(){
        enabled = true;
        StartCoroutine( stageRoutine() );
    }

    private IEnumerator stageRoutine() {
        yield return runToPosition( leverPosition );
        rotator.setFacingRight( false, 1 );
        GetComponent<Animator>().SetTrigger("lever");
        yield return new WaitForSeconds(0.35f);
        lever.GetComponent<Animator>().SetBool("on", true);
        foreach( EnemyCageController cage in cages ){
            cage.openGate();
        }
        yield return new WaitForSeconds( 2.5f );
        stopStage();
    }

    private IEnumerator runToPosition( float position ){
        // Waits one frame before the run starts.
        yield return null;
        animator.SetBool( "running", true );
        bool runningRight = transform.position.x < position;
        rotator.setFacingRight( runningRight, 1 );
        // The loop runs while running right and x <= position, or running left and x > position;
        // e.g. running right to 5 it keeps going at x = 5 and stops once x exceeds 5.
        while(
            runningRight != transform.position.x > position
        ){
            // Velocity is reassigned only when it differs from the run speed, and the vertical
            // speed is always kept so the boss can still fall or land.
            if( body.velocity.x != ( runningRight ? runSpeed : - runSpeed ) ){
                body.velocity = new Vector2( runningRight ? runSpeed : - runSpeed, body.velocity.y );
            }
            yield return null;
        }
        // Only horizontal motion is stopped on arrival.
        body.velocity = new Vector2( 0, body.velocity.y );
        animator.SetBool( "running", false );
    }
}
