/*
 * Fires pooled bullets from shootplace. The pool is built in Awake with modifyBullet as its
 * callback, which applies damagePerSecond and, for enemy units, flags every ISetEnemy in the
 * bullet. setLevel reads the DPS from the unit settings of the sibling Character. SetAsEnemy
 * should come before setLevel, because setLevel reads isEnemy.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class CloneShootingManager : MonoBehaviour, IUnitLevelScalable, ISetEnemy {
    protected bool isEnemy;
    [SerializeField] protected Transform shootplace;
    [SerializeField] protected UnitBulletController bulletPrefab;
    protected BulletPool<UnitBulletController> bulletPool;
    protected float damagePerSecond;

    protected virtual void Awake() {
        bulletPool = new BulletPool<UnitBulletController>(bulletPrefab, modifyBullet);
    }

    public virtual void performShoot() {
        var bullet = bulletPool.getBullet();
        bullet.initialize(shootplace);
    }
    protected virtual void modifyBullet(UnitBulletController bullet) {
        bullet.modifyBulletDamage(damagePerSecond);
        if(isEnemy) {
            SetEnemyBullet(bullet);
        }
    }

    /// <summary>
    /// The attacker flag is true online when host status differs from isEnemy. Example: on the
    /// host, an own unit (isEnemy false) passes true, so getDPS treats it as one level higher.
    /// </summary>
    public void setLevel(int level) {
        damagePerSecond = UnitsSettings.getUnit(GetComponent<Character>().getUnitId()).getDPS(level, !mNetworkBehaviour.OFFLINE_MODE && !(ConnectionController.getInstance().isHost() == isEnemy));
    }

    public virtual void SetAsEnemy() {
        isEnemy = true;
    }

    protected void SetEnemyBullet(UnitBulletController bullet) {
        // Inactive children are included, so bullet parts that are still switched off are flagged
        // too.
        var sees = bullet.gameObject.GetComponentsInChildren<ISetEnemy>(true);
        foreach(ISetEnemy see in sees) {
            see.SetAsEnemy();
        }
    }
}
