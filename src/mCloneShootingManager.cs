/*
 * Fires one pooled friendly bullet from shootplace with halved damage on each call to
 * performShoot.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class mCloneShootingManager : MonoBehaviour{
	
	[SerializeField]
    protected Transform shootplace;
	
	[SerializeField]
    private mFriendlyBulletController bulletPrefab;
	
	protected BulletPool<mFriendlyBulletController> bulletPool;
	
	protected virtual void Awake()
	{
		// The pool is built in Awake from the serialized prefab, so performShoot depends on Awake
		// having run first.
		bulletPool = new BulletPool<mFriendlyBulletController>(bulletPrefab, null);
	}
	
	public virtual void performShoot()
	{
		var bullet = bulletPool.getBullet();
        bullet.initializeFriendlyBullet(shootplace, true);
		
		bullet.halveDamage();
	}
}
