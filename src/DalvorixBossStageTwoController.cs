/*
 * Runs a stage where the boss runs to fireXPosition, flies up to fireYPosition, then fires its
 * laser for fireDuration while drifting within a small box and turning its aim toward the current
 * target. During firing the body is static and the position is moved directly through the
 * transform. The aim is the animator float "aimingAngle": 0 points straight down, 0.5 horizontal
 * and 1 straight up, on whichever side the boss faces. stopStage undoes every change that
 * fireAround makes.
 */
using UnityEngine;
using System.Collections;
using System;

public class DalvorixBossStageTwoController : DalvorixBossStage, NewShootTargetListener {

    [SerializeField]
    private float fireDuration;

    [SerializeField]
    private float runSpeed;

    [SerializeField]
    private float flySpeed;

    [SerializeField]
    private float fireXPosition;
    [SerializeField]
    private float fireYPosition;


    private UnitRotator rotator;
    private Rigidbody2D body;

    [SerializeField]
    private MonoBehaviour laser;
    private RaycastedBullet raycastedBullet;

    [SerializeField]
    private AudioSource laserSound;

    [SerializeField]
    private float firingAroundDamagePerSecond;

    [SerializeField]
    private EnemyTargetSeeker firingAroundTargetSeeker;

    private ShootableTarget currentTarget;

    [SerializeField]
    private float adjustAimSpeed;

    /// <summary>
    /// The aim value is kept here between frames because each frame's change is limited relative to
    /// it.
    /// </summary>
    private float currentAimAngle;
    /// <summary>
    /// The drift directions are not reset between runs of the stage.
    /// </summary>
    private bool flyingUp;
    private bool flyingRight;

    #region initialization

    protected override void Awake()
    {
        rotator = GetComponent<UnitRotator>();
        body = GetComponent<Rigidbody2D>();
        raycastedBullet = (RaycastedBullet)laser;
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    override public void startStage(){
        enabled = true;
        StartCoroutine( stageRoutine() );
    }

    override protected void stopStage(){
        laserSound.enabled = false;
        firingAroundTargetSeeker.enabled = false;
        // 0.5 returns the aim to horizontal.
        animator.SetFloat( "aimingAngle", 0.5f );
        animator.SetBool( "firingAround", false );
        raycastedBullet.setShooting( false );
        raycastedBullet.unsetHitListener( firingAroundOnLaserHit );
        // The dynamic body type is restored because fireAround made the body static.
        body.bodyType = RigidbodyType2D.Dynamic;
        base.stopStage();
        enabled = false;
    }

    private IEnumerator stageRoutine() {
        yield return runToPosition( fireXPosition );
        yield return flyUpToPosition( fireYPosition );
        yield return fireAround();

        stopStage();
    }

    private IEnumerator runToPosition( float position ){
        yield return null;
        animator.SetBool( "running", true );
        bool runningRight = transform.position.x < position;
        rotator.setFacingRight( runningRight, 1 );
        // The loop runs while running right and x <= position, or running left and x > position.
        while(
            runningRight != transform.position.x > position
        ){
            if( body.velocity.x != ( runningRight ? runSpeed : - runSpeed ) ){
                body.velocity = new Vector2( runningRight ? runSpeed : - runSpeed, body.velocity.y );
            }
            yield return null;
        }
        body.velocity = new Vector2( 0, body.velocity.y );
        animator.SetBool( "running", false );
    }

    /// <summary>
    /// Sets the upward speed on every physics step until y reaches position; the horizontal speed
    /// is kept, and it is zero after runToPosition.
    /// </summary>
    private IEnumerator flyUpToPosition( float position ){
        yield return new WaitForFixedUpdate();
        while( transform.position.y < position ){
            body.velocity = new Vector2( body.velocity.x, flySpeed );
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator fireAround(){
        firingAroundTargetSeeker.enabled = true;
        animator.SetBool( "firingAround", true );
        // Aiming starts from the animator's current value so the first clamped step doesn't jump.
        currentAimAngle = animator.GetFloat( "aimingAngle" );
        raycastedBullet.setShooting( true );
        raycastedBullet.setHitListener( firingAroundOnLaserHit );
        laserSound.enabled = true;
        // A static body ignores gravity, so the direct transform moves below hold the boss in the
        // air.
        body.bodyType = RigidbodyType2D.Static;
        // The boss snaps exactly to the firing point, since the climb can overshoot fireYPosition.
        transform.position = new Vector3( fireXPosition, fireYPosition, 0f );
        float startTime = Time.timeSinceLevelLoad;
        while( startTime + fireDuration > Time.timeSinceLevelLoad ){
            // With no target the aim stays frozen while the drift continues.
            if( currentTarget != null ){
                adjustAimAngle();
            }
            flyAroundY();
            flyAroundX();

            yield return null;
        }
    }

    /// <summary>
    /// Vertical drift runs between fireYPosition and fireYPosition + 1.7 at flySpeed/2.5; with
    /// flySpeed 5 that is 2 units/s, about 0.85 s per leg. The direction flips on the frame after a
    /// bound is crossed.
    /// </summary>
    private void flyAroundY(){
        if(flyingUp){
            transform.position = new Vector3( transform.position.x, transform.position.y + flySpeed/2.5f * Time.deltaTime, 0f );
        } else {
            transform.position = new Vector3( transform.position.x, transform.position.y - flySpeed/2.5f * Time.deltaTime, 0f );
        }
        if(
            flyingUp && transform.position.y > fireYPosition + 1.7f ||
            !flyingUp && transform.position.y < fireYPosition
        ){
            flyingUp = !flyingUp;
        }
    }

    /// <summary>
    /// Horizontal drift runs within ±3 of fireXPosition at flySpeed/3 per second, flipping after a
    /// bound is crossed.
    /// </summary>
    private void flyAroundX(){
        if(flyingRight){
            transform.position = new Vector3( transform.position.x + flySpeed/3f * Time.deltaTime, transform.position.y, 0f );
        } else {
            transform.position = new Vector3( transform.position.x - flySpeed/3f * Time.deltaTime, transform.position.y, 0f );
        }
        if(
            flyingRight && transform.position.x > fireXPosition + 3f ||
            !flyingRight && transform.position.x < fireXPosition - 3f
        ){
            flyingRight = !flyingRight;
        }
    }

    /// <summary>
    /// When the target is behind the boss, the aim first swings down at adjustAimSpeed per second.
    /// Only once it is below 0.05, nearly straight down, does the boss turn around; after that
    /// aimToTarget takes over again.
    /// </summary>
    private void adjustAimAngle(){
        bool flipping = false;
        if( ( currentTarget.transform.position.x > transform.position.x ) != rotator.isFacingRight() ){
            if( currentAimAngle < 0.05f ){
                rotator.setFacingRight( !rotator.isFacingRight(), 1 );
            }
            else {
                flipping = true;
            }
        }
        if( !flipping ){
            aimToTarget();
        }
        else {
            currentAimAngle -= Time.deltaTime * adjustAimSpeed;
            animator.SetFloat( "aimingAngle", currentAimAngle );
            
        }
    }

    private void aimToTarget(){
        Vector3 direction = currentTarget.transform.position - transform.position;
        direction.z = 0f;
        direction.Normalize();
        // The atan2 angle is shifted by 90° and reflected above 180°, so 0 means down, 180 up and
        // 90 horizontal on either side. For example, a target up-right at 45° gives 45 + 90 = 135,
        // which becomes 0.75. A target slightly below right gives z = 359, then 449, reflected to
        // -89, and Abs makes it 89.
        float angle = Quaternion.Euler( 0, 0, Mathf.Atan2( direction.y, direction.x ) * Mathf.Rad2Deg ).eulerAngles.z + 90f;
        if( angle > 180f ){
            angle -= ( angle - 180f ) * 2;
        }
        angle = Mathf.Abs( angle );
        // The clamp limits the change per frame to adjustAimSpeed * deltaTime; e.g. with speed 1
        // and 0.02 s frames the aim moves at most 0.02 toward the target value.
        currentAimAngle = Mathf.Clamp( angle / 180f, currentAimAngle - Time.deltaTime * adjustAimSpeed, currentAimAngle + Time.deltaTime * adjustAimSpeed );
        animator.SetFloat( "aimingAngle", currentAimAngle );
            
    }

    private void firingAroundOnLaserHit( RaycastHit2D hit, float hitTime ){
        HealthCounter hit_victim = ( hit.collider.gameObject ).GetComponent<HealthCounter>();
        if( hit_victim != null )
        {
            // Damage is firingAroundDamagePerSecond scaled by the hit time reported by the laser.
            hit_victim.getHit( firingAroundDamagePerSecond * hitTime, DamageType.Bullet);
        }
    }

    public void newTarget(ShootableTarget target){
        // A null target stops aim adjustment in fireAround.
        currentTarget = target;
    }
}
