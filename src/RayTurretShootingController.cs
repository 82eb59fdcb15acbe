/*
 * A laser turret that damages whatever its raycasted beam hits, in proportion to hit time. Start
 * picks the player or enemy laser depending on SetAsEnemy, so SetAsEnemy must run before Start.
 * The beam starts off, and newTarget switches it on when a target appears and off when it is lost.
 * The level sets damage per second from the equipment settings, and death stops the beam and
 * disables the component.
 */
using UnityEngine;

public class RayTurretShootingController : mNetworkBehaviour, ISetEnemy, IUnitLevelScalable, Dieable, NewShootTargetListener
{
    [Header("Rotation:")]
    [SerializeField]
    float maxRotation;
    [SerializeField]
    float minRotation;
    [SerializeField]
    float rotationSpeed;
    [SerializeField]
    Transform rotatingPart;
    [SerializeField]
    Transform gearPart;
    [Header("Laser:")]

    [SerializeField]
    GameObject laserGO;
    [SerializeField]
    GameObject laserEnemyGO;

    [SerializeField]
    MonoBehaviour laser;
    [SerializeField]
    MonoBehaviour laserEnemy;
    RaycastedBullet raycastedBullet;

    protected float damagePerSecond;

    protected bool enemy;

    float rotation;

    protected override void Awake()
    {
        base.Awake();
    }

    protected void Start()
    {
        if (!enemy)
        {
            // The serialized MonoBehaviour must be a RaycastedBullet, or this cast throws.
            raycastedBullet = (RaycastedBullet)laser;
            laserGO.SetActive(true);
            laserEnemyGO.SetActive(false);
        }
        else
        {
            raycastedBullet = (RaycastedBullet)laserEnemy;
            if (laserGO != null)
                laserGO.SetActive(false);
            laserEnemyGO.SetActive(true);
        }

        // Stops the beam so the turret does not fire before newTarget supplies a target.
        stopRaycast();
        raycastedBullet.setHitListener(onLaserHit);
    }

    protected void FixedUpdate()
    {
        rotatingPart.localEulerAngles = new Vector3(rotatingPart.localEulerAngles.x, rotatingPart.localEulerAngles.y, rotation);
        // The gear turns three times as far as the turret, in the opposite direction. For example,
        // a turret at 10° puts the gear at -30°.
        gearPart.localEulerAngles = new Vector3(rotatingPart.localEulerAngles.x, rotatingPart.localEulerAngles.y, rotation * -3f);
    }

    void onLaserHit(RaycastHit2D hit, float hitTime)
    {
        HealthCounter counter = hit.collider.gameObject.GetComponent<HealthCounter>();
        if (counter != null)
        {
            // Damage is the rate times the hit duration. For example, 20 per second over a 0.02 s
            // hit deals 0.4.
            counter.getHit(damagePerSecond * hitTime, DamageType.Bullet);
        }
    }

    ShootableTarget target;

    public void startRaycast()
    {
        raycastedBullet.setShooting(true);
    }

    public void stopRaycast()
    {
        raycastedBullet.setShooting(false);
    }

    public virtual void SetAsEnemy()
    {
        enemy = true;
    }
    public void setLevel(int level)
    {
        damagePerSecond = BaseSettings.getSettings().getEquipmentUnit(GetComponent<Character>().getUnitId()).getDamagePerSecond(level);
    }

    public void onDie(bool showAnimation = true)
    {
        stopRaycast();
        enabled = false;
    }

    public void onDieFinal()
    {
    }

    public void newTarget(ShootableTarget target)
    {
        this.target = target;
        if (target == null)
        {
            stopRaycast();
        }
        else
        {
            startRaycast();
        }
    }
}
