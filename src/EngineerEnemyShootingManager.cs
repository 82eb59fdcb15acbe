/*
 * Adds a repairing bullet to every enemy shot, drawn from a pool built in Awake with modifyBullet.
 * StartRepairing and StopRepairing just start and stop the base shooting, so the repair and the
 * normal shot always fire together.
 */
using UnityEngine;

public class EngineerEnemyShootingManager : AIShootingManager
{
    [SerializeField]
    private UnitBulletController repairingBulletPrefab;
    private BulletPool<UnitBulletController> repairingBulletPool;

    public void StartRepairing()
    {
        startShooting();
    }

    public void StopRepairing()
    {
        stopShooting();
    }

    protected override void Awake()
    {
        base.Awake();

        repairingBulletPool = new BulletPool<UnitBulletController>(repairingBulletPrefab, modifyBullet);
    }

    public override void performShoot()
    {
        base.performShoot();

        repairingBulletPool.getBullet().initialize(shootPlace);
    }
}
