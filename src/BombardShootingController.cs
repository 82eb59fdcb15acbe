/*
 * Drops bombs on its current target on a fixed schedule tied to round time. FixedUpdate counts the
 * scheduled shots. At each due shot with a valid target, it triggers the animation and spawns a
 * bomb at height 30 above the target's x. The bomb gets the level-based damage, and on the enemy
 * side every ISetEnemy inside it, inactive ones included, is marked.
 */
using UnityEngine;

public class BombardShootingController : mNetworkBehaviour, Dieable, ISetEnemy, IUnitLevelScalable, NewShootTargetListener {

    [SerializeField]
    private float shootInterval;
    [SerializeField]
    private GameObject bombPrefab;

    [SerializeField]
    private LayerMask targetMask;
    [SerializeField]
    private LayerMask enemyTargetMask;
    [SerializeField]
    private float maxDistance;

    private int shotCount;
    private bool enemy;
    private Animator animator;
    private float damagePerSecond;

    private float shootTimeOffset;
    private ShootableTarget target;

    protected override void Awake() {
        base.Awake();
        animator = GetComponent<Animator>();
    }

    private void Start() {
        // Staggers turrets by their x position so they don't all fire at once; for negative x the
        // C# remainder is negative.
        shootTimeOffset = transform.position.x % shootInterval;
    }

    private void FixedUpdate() {
        // Shot n+1 is due at offset + (n+1)·interval, e.g. interval 2 and offset 0.5 give shots at
        // 2.5, 4.5 and 6.5. The count advances even with no valid target, so a missed slot is not
        // retried.
        if (GameTimeController.instance.getCurrentRoundTime() - shootTimeOffset - (shotCount * shootInterval) >= shootInterval) {
            shotCount++;

            if (target != null  && isTargetValid(target)) {
                shoot(target.transform.position.x);
            }
        }
    }

    /// <summary>
    /// Targets to the right of the turret are rejected, and when online so are targets left of x =
    /// -20.
    /// </summary>
    private bool isTargetValid(ShootableTarget target) {
        if (!OFFLINE_MODE) {
            if (target.transform.position.x < -20) {
                return false;
            }
        }

        if (target.transform.position.x > transform.position.x) {
            return false;
        }

        return true;
    }

    public void newTarget(ShootableTarget target) {
        this.target = target;
    }


    private void shoot(float position) {

        animator.SetTrigger("shoot");

        GameObject bomb = Instantiate(bombPrefab);
        bomb.transform.position = new Vector3(position, 30);

        bomb.GetComponent<BombardBombController>().initialise(damagePerSecond);

        if (enemy) {
            ISetEnemy[] enemys = bomb.gameObject.GetComponentsInChildren<ISetEnemy>(true);
            for (int i = 0; i < enemys.Length; i++) {
                enemys[i].SetAsEnemy();
            }
        }
    }

    public void onDie(bool showAnimation = true) {
        this.enabled = false;
    }

    public void onDieFinal() {

    }

    public void SetAsEnemy() {
        enemy = true;
    }

    public void setLevel(int level) {
        // Damage comes from equipment settings, keyed by this object's Character unit id.
        damagePerSecond = BaseSettings.getSettings().getEquipmentUnit(GetComponent<Character>().getUnitId()).getDamagePerSecond(level);
    }
}
