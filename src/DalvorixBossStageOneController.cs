/*
 * Runs a timed laser stage. startStage starts the target seeker, subscribes onLaserHit and records
 * the start time. FixedUpdate ends the stage once duration seconds have passed. While the stage is
 * enabled, newTarget turns the laser and the shooting animation on when a target appears and off
 * when it is lost.
 */
using UnityEngine;

public class DalvorixBossStageOneController : DalvorixBossStage, NewShootTargetListener {

    [SerializeField]
    private EnemyTargetSeeker targetSeeker;

    [SerializeField]
    private MonoBehaviour laser;
    private RaycastedBullet raycastedBullet;

    [SerializeField]
    private float damagePerSecond;

    [SerializeField]
    private float duration;
    private float startTime;

    #region initialization

    protected override void Awake(){
        base.Awake();
        raycastedBullet = (RaycastedBullet)laser;
    }

    override protected void Start()
    {
        base.Start();
    }

    #endregion

    override public void startStage(){
        enabled = true;
        targetSeeker.startSeeking();
        raycastedBullet.setHitListener( onLaserHit );
        startTime = Time.timeSinceLevelLoad;
    }

    protected void FixedUpdate(){
        // For example, with a start at 12 s and duration 8, the stage stops at the first physics
        // step at or after 20 s.
        if( Time.timeSinceLevelLoad >= ( startTime + duration ) ){
            stopStage();
        }
    }

    override protected void stopStage(){
        targetSeeker.stopSeeking();
        // The listener and the laser are released before base.stopStage, so no hit lands after the
        // stage hands over.
        raycastedBullet.unsetHitListener( onLaserHit );
        setShooting( false );
        base.stopStage();
        enabled = false;
    }

    private void setShooting( bool on ){
        animator.SetBool( "shooting", on );
        raycastedBullet.setShooting( on );
    }

    private void onLaserHit( RaycastHit2D hit, float hitTime ){
        HealthCounter hit_victim = ( hit.collider.gameObject ).GetComponent<HealthCounter>();
        if( hit_victim != null )
        {
            // Damage scales with the hit time, e.g. 40 per second over a 0.02 s hit deals 0.8.
            hit_victim.getHit( damagePerSecond * hitTime, DamageType.Bullet);
        }
    }

    public void newTarget(ShootableTarget target){
        // Target changes are ignored while the stage is disabled, so the seeker can't switch the
        // laser on outside this stage.
        if( enabled ){
            setShooting( target != null ) ;
        }
    }
}
