/*
 * Fires a second bullet type from one shoot place. The pool is only created in offline mode, so
 * performShootTwo needs offline play.
 */
using UnityEngine;

public class JuggernautEnemyShootingController : MonoBehaviour {

    [SerializeField]
    private Transform shootplace;
    [SerializeField]
    private BulletController bulletPrefab;

    private BulletPool<BulletController> bulletPool;

    [SerializeField]
    protected float rangeModifier = 1f;

    void Awake () {
        if (mNetworkBehaviour.OFFLINE_MODE) {
            bulletPool = new BulletPool<BulletController>(bulletPrefab, null);
        }
    }

    public void performShootTwo() {
        bulletPool.getBullet().initialize(shootplace);
    }
	}
