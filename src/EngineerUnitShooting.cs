/*
 * Makes each multiplayer unit shot also fire a repairing bullet from the same shoot place. That
 * bullet comes from a pool built in Awake with the base modifyBullet.
 */
using UnityEngine;

public class EngineerUnitShooting : MultiplayerUnitShootingManager
{
    [SerializeField]
    private UnitBulletController repairingBulletPrefab;
    private BulletPool<UnitBulletController> repairingBulletPool;

    protected override void Awake()
    {
        base.Awake();

        repairingBulletPool = new BulletPool<UnitBulletController>(repairingBulletPrefab, modifyBullet);
    }

    public override void performShoot()
    {
        base.performShoot();

        repairingBulletPool.getBullet().initialize(shootplace);
    }
}
