/*
 * Gives a clone a second weapon. Awake builds a pool from a second bullet prefab. performShootTwo
 * takes a bullet from that pool and launches it from the second shoot place.
 */
using UnityEngine;

public class JuggernautCloneShootingController : CloneShootingManager {
    
	[SerializeField]
	protected Transform secondShootplace;
	[SerializeField]
	private UnitBulletController secondBulletPrefab;
	protected BulletPool<UnitBulletController> secondBulletPool;


	protected override void Awake () {
		base.Awake();
		secondBulletPool = new BulletPool<UnitBulletController> (secondBulletPrefab, null);
	}

	public virtual void performShootTwo() {
		UnitBulletController bullet = secondBulletPool.getBullet();
        bullet.initialize(secondShootplace); 
	}


}
