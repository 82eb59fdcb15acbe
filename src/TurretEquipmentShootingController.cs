/*
 * A bullet-firing turret. setShooting drives the animator's shooting flag, performShoot takes a
 * bullet from the pool and launches it from shootplace, and the pool calls modifyBullet so each
 * bullet carries this turret's damage and, on enemy turrets, enemy flags. The level sets the
 * damage rate, and death stops shooting before the final callback disables the component.
 */
using System;
using UnityEngine;

public class TurretEquipmentShootingController : mNetworkBehaviour , ISetEnemy, Dieable, IUnitLevelScalable
{

  [SerializeField]
  protected Transform shootplace;

  [SerializeField]
  BulletController bulletPrefab;
  BulletPool<BulletController> bulletPool;

  protected Animator animator;

  protected Boolean shooting;

  protected Boolean isEnemy;

  protected Boolean dead;

  [Tooltip("Filled automatically during gameplay for units")]
  [SerializeField]
  protected float damagePerSecond;

  protected override void Awake()
  {
    animator = GetComponent<Animator>();
    bulletPool = new BulletPool<BulletController>(bulletPrefab, modifyBullet);
    base.Awake();
  }

  protected void setShooting(Boolean on)
  {
    // Skips the animator call when the state has not changed.
    if (shooting == on)
      return;
    shooting = on;
    animator.SetBool("shooting", on);
  }

    public virtual void SetAsEnemy()
    {
        isEnemy = true;
    }

  public void performShoot()
  {
    bulletPool.getBullet().initialize(shootplace);
  }

  void modifyBullet(BulletController bullet)
  {
    ((UnitBulletController)bullet).modifyBulletDamage(damagePerSecond);
    // Every ISetEnemy under the bullet, inactive ones included, is flagged as enemy.
    if (isEnemy)
    {
      ISetEnemy[] enemies = bullet.gameObject.GetComponentsInChildren<ISetEnemy>(true);
      for (int i = 0; i < enemies.Length; i++)
      {
        enemies[i].SetAsEnemy();
      }
    }
  }

  public virtual void onDie(Boolean showAnimation = true)
  {
    dead = true;
    setShooting(false);
  }

  public void onDieFinal()
  {
    enabled = false;
  }

  public void setLevel(int level)
  {
    Character unit = GetComponent<Character>();
    if (unit != null)
    {
      damagePerSecond = BaseSettings.getSettings().getEquipmentUnit(unit.getUnitId()).getDamagePerSecond(level);
    }

    else
    {
      // Without a Character, the serialized rate grows 10% per level above 1. For example, level 3
      // gives ×1.21. Each call multiplies the current value.
      damagePerSecond *= Mathf.Pow(1.1f, level - 1);
    }
  }
}
