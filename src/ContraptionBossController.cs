/*
 * Controls the boss as a whole. It publishes itself through a static instance, fires rockets and
 * machine-gun rounds from pooled bullets at their shoot places, switches the gun through
 * gunController, and records the current target as a NewShootTargetListener. It also advances the
 * boss through its stages, and on death it spawns a wrecked model and reports the kill to
 * VictoryConditions after 5 s.
 */
using UnityEngine;
using System.Collections;

public class ContraptionBossController : BossController, NewShootTargetListener {

    public static ContraptionBossController instance;

    [SerializeField]
    protected Transform rocketShootplace;
    [SerializeField]
    protected UnitBulletController rocketPrefab;
    protected BulletPool<UnitBulletController> rocketPool;

    [SerializeField]
    protected Transform machinegunShootplace;
    [SerializeField]
    protected UnitBulletController machinegunBulletPrefab;
    protected BulletPool<UnitBulletController> machinegunBullettPool;

    [SerializeField]
    private GameObject destroyedRobotPrefab;

    [SerializeField]
    private JuggernautGunController gunController;

    private ShootableTarget currentTarget;

    protected override void Awake(){
        // The stage scripts reach the controller only through this static field.
        instance = this;
        base.Awake();
        // Each bullet type gets its own pool, so rockets and machine-gun rounds are recycled
        // separately.
        rocketPool = new BulletPool<UnitBulletController>( rocketPrefab, null );
        machinegunBullettPool = new BulletPool<UnitBulletController>( machinegunBulletPrefab, null );
    }

    public void performRocketShoot(){
        rocketPool.getBullet().initialize( rocketShootplace );
    }

    public void performMachinegunShoot(){
        machinegunBullettPool.getBullet().initialize( machinegunShootplace );
    }

    public override void nextStage()
    {
        currentStage++;
        // After the last stage the cycle wraps to index 1, not 0, so stage 0 runs only once; with
        // 4 stages the order is 0,1,2,3,1,2,3,...
        if( currentStage == stages.Length ){
            currentStage = 1;
        }
        startStage( currentStage );
    }

    public void setGunEnabled(){
        gunController.setGunEnabled( true );
    }

    public void setGunDisabled(){
        gunController.setGunEnabled( false );
    }

    public ShootableTarget getCurrentTarget() {
        // A target that is missing or no longer active is reported as null, so callers need only
        // one null check.
        if( currentTarget == null || !currentTarget.isActiveTarget() ){
            return null;
        }
        return currentTarget;
    }

    public void newTarget(ShootableTarget target){
        currentTarget = target;
    }

    public override void onDie(bool showAnimation = true)
    {
        // base.onDie is called without showAnimation, so its default value is used whatever the
        // caller passed.
        base.onDie();
        StartCoroutine( bossDeathRoutine() );
    }

    private IEnumerator bossDeathRoutine(){
        gunController.setGunEnabled( false );
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GameObject destroyedRobot = Instantiate( destroyedRobotPrefab );
        destroyedRobot.transform.position = transform.position;
        // A yaw of 180 means the boss is turned around, so the wreck is mirrored by negating its x
        // scale.
        if( transform.rotation.eulerAngles.y == 180f ){
            destroyedRobot.transform.localScale = new Vector3( transform.localScale.x * -1f, transform.localScale.y, transform.localScale.z );
        }
        // The kill is reported only after a 5 s pause.
        yield return new WaitForSeconds( 5f );
        VictoryConditions.instance.OnBossKilled();
    }
}
