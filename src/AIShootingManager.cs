/*
 * Drives an enemy's shooting. A seeker reports targets through newTarget, which toggles the
 * animator's "shooting" bool and playback speed, while FixedUpdate turns the unit to face the
 * target. Bullets come from a pool built in Awake with modifyBullet as its callback. That callback
 * applies the damage set by setLevel, the range modifier and, after SetAsEnemy, the enemy flag on
 * the bullet's ISetEnemy components.
 */
using UnityEngine;

//Put this script to your enemy, so he can shoot

[DisallowMultipleComponent]
public class AIShootingManager : MonoBehaviour, NewShootTargetListener, ISetEnemy, IUnitLevelScalable
{
    [SerializeField]
    private UnitBulletController bulletPrefab;
    [SerializeField]
    protected Transform shootPlace;

    [SerializeField]
    protected float rangeModifier = 1f;

    //make it lower than 1 to make him shoot slower
    [SerializeField]
    private float shootSpeed = 1;


    [SerializeField]
    private bool turnToTarget = true;

    protected ShootableTarget currentTarget;

    protected Animator animator;

    protected bool isShooting;

    private BulletPool<UnitBulletController> bulletPool;

    private UnitRotator rotator;

    protected bool enemy;
    
    protected float damagePerSecond;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        rotator = GetComponent<UnitRotator>();
        // modifyBullet reads damagePerSecond and enemy at the moment the pool calls it, so a
        // bullet only gets the values setLevel and SetAsEnemy have set by then.
        bulletPool = new BulletPool<UnitBulletController>(bulletPrefab, modifyBullet);
    }

    //controler method that changes targets
    public virtual void newTarget(ShootableTarget target)
    {
        currentTarget = target;

        // Only transitions call start or stop. A new target while already shooting just replaces
        // currentTarget, and null while idle does nothing.
        if (isShooting && target == null)
        {
            stopShooting();
        }
        else if(!isShooting && target != null)
        {
            startShooting();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (currentTarget != null)
        {
            adjustRotation();
        }
    }

    private void adjustRotation()
    {
        // Flips only when the target's side, judged by x, differs from the current facing, passing
        // priority 1. Equal x counts as the target being on the left.
        if(turnToTarget)
            if ((transform.position.x < currentTarget.transform.position.x) != rotator.isFacingRight())
            {
                rotator.setFacingRight(transform.position.x < currentTarget.transform.position.x, 1);
            }
    }

    public virtual void performShoot()
    {
        // Takes one bullet from the pool and places it at shootPlace.
        bulletPool.getBullet().initialize(shootPlace);
    }

    protected virtual void stopShooting()
    {
        isShooting = false;
        this.animator.SetBool("shooting", false);
        animator.speed = 1;
    }

    protected virtual void startShooting()
    {
        isShooting = true;
        this.animator.SetBool("shooting", true);
        // Animator speed scales the whole animation, so a shootSpeed of 0.5 plays the shooting
        // cycle at half speed. stopShooting restores it to 1.
        animator.speed = shootSpeed;
    }

    public virtual void onDie(bool showAnimation = true)
    {
        // Disabling the component stops FixedUpdate, so the unit no longer turns toward the
        // target.
        this.enabled = false;
    }

    public void onDieFinal()
    {
    }

    public virtual void SetAsEnemy()
    {
        enemy = true;
    }

    private void SetBulletEnemy(UnitBulletController bullet)
    {
        // Includes inactive children, so bullet parts that are switched off still get flagged.
        ISetEnemy[] sets = bullet.gameObject.GetComponentsInChildren<ISetEnemy>(true);

        for(int i=0; i < sets.Length; i++)
        {
            sets[i].SetAsEnemy();
        }
    }

    protected virtual void modifyBullet(UnitBulletController bullet)
    {
        bullet.modifyBulletDamage(damagePerSecond);
        bullet.modifyBulletRange(rangeModifier);
        if (enemy)
        {
            SetBulletEnemy(bullet);
        }
    }
    
    public virtual void setLevel(int level)
    {
        // Looks the unit up in UnitsSettings first and falls back to the equipment settings by the
        // same id. A Character component must be on this object.
        IUnit unit = UnitsSettings.getUnit(GetComponent<Character>().getUnitId());
        if(unit == null)
            unit = BaseSettings.getSettings().getEquipmentUnit(GetComponent<Character>().getUnitId());

        damagePerSecond = unit.getDamagePerSecond(level);
    }
}
