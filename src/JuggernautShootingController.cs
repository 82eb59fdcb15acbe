/*
 * Adds a second weapon to the unit. Awake creates a pool from an aimed bullet prefab, and
 * performShootTwo launches a pooled bullet from the second shoot place.
 */
using UnityEngine;

public class JuggernautShootingController : UnitShootingManager {

    [SerializeField]
    private Transform secondShootplace;
    [SerializeField]
    private AimedUnitBulletController secondBulletPrefab;
    private BulletPool<UnitBulletController> secondBulletPool;
   
    protected override void Awake() {
        base.Awake();
        secondBulletPool = new BulletPool<UnitBulletController>(secondBulletPrefab, null);
    }

    public void performShootTwo() {
        secondBulletPool.getBullet().initialize(secondShootplace);
    }
}
