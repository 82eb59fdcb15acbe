/*
 * Controls the Dalvorix boss: it turns the laser on and off, exposes a static instance, and runs a
 * staged death. On death it waits 0.5 s, pauses game time, shakes the camera and plays the death
 * sound. After 2 s it resumes time, and 0.5 s later it spawns a dead body with the boss's current
 * velocity and freezes the body. After another 5 s it runs the base final-death logic and reports
 * the kill. Every wait uses realtime because game time is paused during part of the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DalvorixBossController : BossController {

    public static DalvorixBossController instance;

    #region fields
    [SerializeField]
    private MonoBehaviour laser;
    private RaycastedBullet raycastedBullet;

    [SerializeField]
    private MonoBehaviour laserLong;

    [SerializeField]
    private GameObject deadBodyPrefab;

    #endregion

    #region initialization

    protected Rigidbody2D body;

    protected override void Awake(){
        base.Awake();

        // The laser field is a plain MonoBehaviour in the inspector; the cast throws if the
        // assigned component is not a RaycastedBullet.
        raycastedBullet = (RaycastedBullet)laser;

        body = GetComponent<Rigidbody2D>();

        instance = this;
    }

    /// <summary>
    /// Start does not call base.Start, so the base start logic, and with it the stages, begins only
    /// when startStaging is called. Both lasers start switched off.
    /// </summary>
    override protected void Start()
    {
        performStopRaycast();

        ((RaycastedBullet)laserLong).setShooting( false );
    }

    #endregion

    #region public methods
    public void performStartRaycast()
    {
        raycastedBullet.setShooting( true );
    }

    public void performStopRaycast()
    {
        raycastedBullet.setShooting( false );
    }

    public void startStaging(){
        base.Start();
    }

    #endregion

    override public void onDie(bool showAnimation = true)
    {
        base.onDie( showAnimation );
        StartCoroutine( Shake() );
    }

    private IEnumerator Shake() {
        // Realtime waits keep working while pauseTime has game time stopped.
        yield return new WaitForSecondsRealtime(0.5f);
        GameTimeController.instance.pauseTime(true);
        CameraController.instance.cameraShake(5f, transform.position, 1f);
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.BOSS_DEATH, 1f);
        yield return new WaitForSecondsRealtime(2f);
        GameTimeController.instance.pauseTime(false);
        StartCoroutine( ReallyReallyDie() );
    }

    private void ReallyDie(){
        
    }

    private IEnumerator ReallyReallyDie(){
        yield return new WaitForSecondsRealtime( 0.5f );
        // The corpse takes the boss's position, rotation and current velocity, so it continues the
        // boss's motion.
        GameObject deadBody = Instantiate( deadBodyPrefab, transform.position, transform.rotation );
        deadBody.GetComponent<DeadBodyController>().initialise( true, getCurrentVelocity() );
        if( body != null ){
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
        yield return new WaitForSecondsRealtime( 5f );
        base.onDieFinal();
        VictoryConditions.instance.OnBossKilled();
    }

    /// <summary>
    /// Left empty so the base final-death logic runs only from the delayed call in ReallyReallyDie,
    /// not from whatever triggers onDieFinal directly.
    /// </summary>
    override public void onDieFinal(){
    }

    /// <summary>
    /// Returns zero when there is no Rigidbody2D, so subclasses can override it for other movement
    /// sources.
    /// </summary>
    virtual protected Vector2 getCurrentVelocity(){
        if( body != null ){
            return body.velocity;
        }
        return new Vector2( 0, 0 );
    }
}
