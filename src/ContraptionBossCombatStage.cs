/*
 * Runs one boss stage as a chain of coroutines: an optional volley in place, a flight to
 * leftPosition, a volley while bobbing vertically, a flight to rightPosition, a short volley, and
 * then the end of the stage. startStage caches the Rigidbody2D and UnitRotator that every step
 * uses. Each step is awaited with yield return, so the steps run strictly one after another.
 * Turning the gun on and off and finding the target both go through the static
 * ContraptionBossController.instance, which must already be assigned.
 */
using UnityEngine;
using System.Collections;

public class ContraptionBossCombatStage : BossStage
{

    [SerializeField]
    private float leftPosition;
    [SerializeField]
    private float rightPosition;
    [SerializeField]
    private float flightHeight;
    [SerializeField]
    private float flightSpeed;
    [SerializeField]
    private float ascendSpeed;

    [SerializeField]
    private float shootDuration;
    [SerializeField]
    private float leftShootDuration;
	
    [SerializeField]
    private float leftYPositionMax;
    [SerializeField]
    private float leftYPositionMin;
    [SerializeField]
    private float leftYSpeed;
    
    [SerializeField]
    private bool startShooting = true;
	
    override public void startStage(){
        enabled = true;
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
        // Only rounds after the first start the sequence; in round one the stage is enabled but
        // never moves or calls stopStage from here.
        if( SingleplayerGameController.getInstance().getCurrentRound() > 1 ){
            StartCoroutine( combatRoutine() );
        }
    }

    override protected void stopStage(){
        base.stopStage();
        enabled = false;
    }

    private Rigidbody2D body;
    private UnitRotator rotator;

    private IEnumerator combatRoutine() {

        // The inspector flag decides whether the sequence opens with an aimed volley before the
        // first flight.
        if(startShooting) {
            yield return shootingRoutine();
        }

        yield return flyToPositionRoutine( leftPosition );
        yield return leftShootingRoutine();
        yield return flyToPositionRoutine( rightPosition );
        yield return rightShootingRoutine();

        stopStage();
    }

    private IEnumerator shootingRoutine() {
        // getCurrentTarget returns null when there is no active target, and then the facing is
        // left as it was.
        if( ContraptionBossController.instance.getCurrentTarget() != null ){
            rotator.setFacingRight( ContraptionBossController.instance.getCurrentTarget().transform.position.x > transform.position.x, 1 );
        }
        ContraptionBossController.instance.setGunEnabled();
        animator.SetBool( "running", false );
        body.velocity = new Vector2( 0, 0 );
        animator.SetBool( "shooting", true );
        yield return new WaitForSeconds( shootDuration );
        animator.SetBool( "shooting", false );

    }

    private IEnumerator rightShootingRoutine() {
        rotator.setFacingRight( false, 1 );
        ContraptionBossController.instance.setGunEnabled();
        animator.SetBool( "running", false );
        body.velocity = new Vector2( 0, 0 );
        animator.SetBool( "shooting", true );
        yield return new WaitForSeconds( 1.3f ); 
        animator.SetBool( "shooting", false );
    }

    private IEnumerator leftShootingRoutine() {
        rotator.setFacingRight( true, 1 );
        ContraptionBossController.instance.setGunEnabled();
        animator.SetBool( "running", false );
        body.velocity = new Vector2( 0, 0 );
        animator.SetBool( "shooting", true );
        // The body is made static so gravity and physics don't fight the direct transform moves of
        // the bobbing loop below.
        body.bodyType = RigidbodyType2D.Static;
        float time = 0f;
        bool goingDown = true;
        // Each physics step moves y by leftYSpeed * fixedDeltaTime between leftYPositionMin and
        // leftYPositionMax, e.g. 2 * 0.02 = 0.04 per step. The step that finds a bound only flips
        // the direction and does not move.
        while( time < leftShootDuration ){
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
            if( goingDown ){
                if( transform.position.y > leftYPositionMin ){
                    transform.position = new Vector3( transform.position.x, transform.position.y - (leftYSpeed * Time.fixedDeltaTime) );
                } else {
                    goingDown = false;
                }
            } else {
                if( transform.position.y < leftYPositionMax ){
                    transform.position = new Vector3( transform.position.x, transform.position.y + (leftYSpeed * Time.fixedDeltaTime) );
                } else {
                    goingDown = true;
                }
            }
        }
        // The dynamic body type is restored so the following flight can drive the body through
        // velocity again.
        body.bodyType = RigidbodyType2D.Dynamic;
        animator.SetBool( "shooting", false );
    }

    /// <summary>
    /// Disables the gun, waits 0.5 s, then climbs at a third of flightSpeed sideways until
    /// flightHeight. It then turns gravity off and cruises until x passes position, restores
    /// gravity and lands, and finally faces back the way it came.
    /// </summary>
    private IEnumerator flyToPositionRoutine( float position ) {
        ContraptionBossController.instance.setGunDisabled();
        animator.SetBool( "running", false );
        yield return new WaitForSeconds( 0.5f );
        bool flyingRight = transform.position.x < position;
        animator.SetBool( "flying", true );
        rotator.setFacingRight( flyingRight, 1 );

        // The climb is skipped if the boss is already at or above flightHeight.
        while( transform.position.y < flightHeight ){
            body.velocity = new Vector2( flyingRight ? flightSpeed/3f : -flightSpeed/3f, ascendSpeed );
            yield return null;
        }

        body.gravityScale = 0f;

        float velocityY = 1f;
        // Horizontal speed starts from the current speed, normally flightSpeed/3 from the climb.
        // It grows by flightSpeed/2.5 per second, so it reaches flightSpeed after about (2/3)*2.5
        // ≈ 1.67 s.
        float velocityX = Mathf.Abs( body.velocity.x);
        
        bool flyingDown = true;

        while( flyingRight && transform.position.x < position || 
            ( !flyingRight && transform.position.x > position )
        ) {
            // Vertical speed ramps by 1 per second between -1 and 1, a triangle wave that takes 2
            // s for each swing, which makes the flight weave.
            velocityY += flyingDown ? -Time.deltaTime : Time.deltaTime;
            if( ( flyingDown && velocityY < -1f ) || ( !flyingDown && velocityY > 1f ) ){
                flyingDown = !flyingDown;
            }
            if( velocityX < flightSpeed ){
                velocityX += Time.deltaTime * (flightSpeed/2.5f);
            }
            body.velocity = new Vector2( flyingRight ? velocityX : -velocityX, velocityY );
            yield return null;
        }
        // Horizontal motion stops, but the current vertical speed is kept so the fall under
        // restored gravity begins smoothly.
        body.velocity = new Vector2( 0, velocityY );
        body.gravityScale = 1f;
        animator.SetBool( "flying", false );

        // A 1.1 s pause lets the landing finish before the boss turns around.
        yield return new WaitForSeconds( 1.1f );
        rotator.setFacingRight( !flyingRight, 1 );
    }
}
