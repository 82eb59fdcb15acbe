/*
 * A rocket launcher driven by target notifications. A new target turns the animator's shooting
 * flag on, and losing the target turns it off. performShoot takes a pooled rocket and launches it
 * from shootPlace at the current target, or at the last stored position when there is none.
 * setLevel sets the damage, and the pool's modify callback applies it together with the enemy
 * marking.
 */
using UnityEngine;

public class LauncherShootingController : mNetworkBehaviour, NewShootTargetListener, ISetEnemy, Dieable, IUnitLevelScalable
{
    private GameObject target;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private LauncherRocketController rocketPrefab;
    private BulletPool<LauncherRocketController> bulletPool;

    [SerializeField]
    private Transform shootPlace;

    /// <summary>
    /// Last known target position; rockets aim here when no target is set.
    /// </summary>
    private Vector2 targetPlace;

    protected bool isEnemy;
    protected float damagePerSecond;

    private void Reset() {
        animator = GetComponent<Animator>();
    }

    protected override void Awake() {
        base.Awake();

        bulletPool = new BulletPool<LauncherRocketController>(rocketPrefab, modifyBullet);
    }

    private void setShooting(bool on) {
        animator.SetBool("shooting", on);
    }

    public void performShoot() {
        if (target != null) {
            targetPlace = target.transform.position;
        }

        LauncherRocketController rocket = bulletPool.getBullet();
        rocket.initialiseGuidedBullet(shootPlace, target, targetPlace);
    }

    public void newTarget(ShootableTarget target) {
        if (target == null) {
            newTarget((GameObject)null);
        } else {
            newTarget(target.gameObject);
        }
    }

    /// <summary>
    /// Null stops shooting and any non-null target starts it. Clearing keeps the old target's
    /// position, so later shots still aim there.
    /// </summary>
    public void newTarget(GameObject target) {
        if (target == null) {
            if (this.target != null) { //snipe the position
                targetPlace = this.target.transform.position;
            }
            setShooting(false);
        } else {
            setShooting(true);
        }

        this.target = target;
    }

    /// <summary>
    /// Swaps the target without touching the animator, and ignores null or inactive objects.
    /// </summary>
    public void changeTarget(GameObject target) {
        if (target != null && target.activeInHierarchy) {
            this.target = target;
        }
    }

    /// <summary>
    /// Callback handed to the pool; it sets rocket damage and, for enemy launchers, marks every
    /// ISetEnemy in the rocket, inactive children included.
    /// </summary>
    private void modifyBullet(LauncherRocketController bullet) {
        bullet.modifyBulletDamage(damagePerSecond);
        
        if (isEnemy) {
            ISetEnemy[] enemys = bullet.gameObject.GetComponentsInChildren<ISetEnemy>(true);
            for (int i = 0; i < enemys.Length; i++) {
                enemys[i].SetAsEnemy();
            }
        }
    }

    public virtual void onDie(bool showAnimation = true) {
        setShooting(false);
    }

    public void onDieFinal() {
        enabled = false;
    }

    public void setLevel(int level) {
        Character character = GetComponent<Character>();

        // Ids above 199 read equipment settings and other characters read unit settings. The flag
        // passed there is true only online, when the negated host state equals isEnemy. Without a
        // Character the current value is scaled by 1.1^(level−1).
        if (character != null && character.getUnitId() > 199) {
            damagePerSecond = BaseSettings.getSettings().getEquipmentUnit(character.getUnitId()).getDamagePerSecond(level);
        } else if (character != null) {
            damagePerSecond = UnitsSettings.getUnit(character.getUnitId()).getDPS(level, !OFFLINE_MODE && !ConnectionController.getInstance().isHost() == isEnemy);
        } else {
            damagePerSecond *= Mathf.Pow(1.1f, level - 1);
        }
    }

    public virtual void SetAsEnemy() {
        isEnemy = true;
    }
}
