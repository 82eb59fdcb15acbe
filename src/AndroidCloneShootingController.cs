/*
 * Drives a clone's laser weapon: Start picks the player or enemy laser component, shows only its
 * object, switches the ray off and subscribes to its hits. Each reported hit damages any
 * HealthCounter on the struck collider. charge turns the ray off and discharge turns it on.
 */
using UnityEngine;

//Shooting controller for android clones
//Clone shooting is laser raycast
public class AndroidCloneShootingController : CloneShootingManager
{

    [SerializeField]
    MonoBehaviour laser;
    [SerializeField]
    GameObject laserGO;
    [SerializeField]
    MonoBehaviour laserEnemy;
    [SerializeField]
    GameObject laserEnemyGO;

    protected RaycastedBullet raycastedBullet;


    void Start()
    {
        if (!isEnemy)
        {
            // The cast throws if the assigned component is not a RaycastedBullet.
            raycastedBullet = (RaycastedBullet)laser;
            laserGO.SetActive(true);
            laserEnemyGO.SetActive(false);
        }
        else
        {
            raycastedBullet = (RaycastedBullet)laserEnemy;
            laserGO.SetActive(false);
            laserEnemyGO.SetActive(true);
        }
        stopRaycast();

        raycastedBullet.setHitListener(onLaserHit);
    }

    /// <summary>
    /// Damage is the per-second rate times hitTime, e.g. 10 × 0.02 = 0.2 for one report; colliders
    /// without a HealthCounter are ignored.
    /// </summary>
    protected virtual void onLaserHit(RaycastHit2D hit, float hitTime)
    {
        HealthCounter healthCounter = hit.collider.gameObject.GetComponent<HealthCounter>();

        if (healthCounter != null)
        {
            healthCounter.getHit(damagePerSecond * hitTime, DamageType.Bullet);
        }
    }
    /// <summary>
    /// Left empty, so the inherited performShoot behaviour does not run for clones and damage comes
    /// only through onLaserHit.
    /// </summary>
    public override void performShoot()
    {

    }

    public void startRaycast()
    {
        raycastedBullet.setShooting(true);
    }

    public void stopRaycast()
    {
        raycastedBullet.setShooting(false);
    }

    public void charge()
    {
        stopRaycast();
    }

    public void discharge()
    {
        startRaycast();
    }
}
