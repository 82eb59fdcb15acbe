/*
 * Base shooting for units: shoot toggles and records the shooting animation (id 3). performShoot
 * takes a pooled bullet and starts it at shootplace. The pool's modifyBullet callback gives
 * bullets the damage set by setLevel.
 */
using UnityEngine;

public class UnitShootingManager : mNetworkBehaviour, Shootable, IUnitLevelScalable, ISetEnemy {
    protected Animator animator;
    protected UnitRecorder recorder;

    protected bool isEnemy;

    [SerializeField]
    protected Transform shootplace;
    [SerializeField]
    private UnitBulletController bulletPrefab;
    private BulletPool<UnitBulletController> bulletPool;
    /// <summary>
    /// Stays 0 until setLevel runs.
    /// </summary>
    protected float damagePerSecond;

    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
        recorder = GetComponent<UnitRecorder>();
        bulletPool = new BulletPool<UnitBulletController>(bulletPrefab, modifyBullet);
    }

    protected virtual void modifyBullet(UnitBulletController bullet)
    {
        bullet.modifyBulletDamage(damagePerSecond);
    }

    public virtual void shoot(bool on)
    {
        animator.SetBool("shooting", on);
        recorder.recordBoolAnimation(3, on);
    }

    public void stopShooting()
    {
        animator.SetBool("shooting", false);
        recorder.recordBoolAnimation(3, false);
    }

    public virtual void performShoot()
    {
		bulletPool.getBullet().initialize(shootplace);
    }

    public void setLevel(int level)
    {
        // The second getDPS argument is true only online when host status differs from isEnemy:
        // the host's own unit gives true, a client's own unit gives false.
        damagePerSecond = UnitsSettings.getUnit(GetComponent<Character>().getUnitId()).getDPS(level, !OFFLINE_MODE && ConnectionController.getInstance().isHost() != isEnemy);
    }

    public void SetAsEnemy()
    {
        isEnemy = true;
    }
}
