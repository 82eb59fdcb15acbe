/*
 * Ties a player unit's laser ray to the charge cycle of ChargedShootingManager: Start selects and
 * shows the own-side or enemy-side laser, switches the ray off and subscribes to hits. discharge
 * drains charge and turns the ray on, while charge refills it and turns the ray off. Each hit
 * damages the struck HealthCounter in proportion to hitTime.
 */
using UnityEngine;

//Shooting controller for android
//Lazer-shooting
public class AndroidShootingController : ChargedShootingManager
{

    [SerializeField] private GameObject laserGO;
    [SerializeField] private MonoBehaviour laser;

    [SerializeField] private GameObject laserEnemyGO;
    [SerializeField] private MonoBehaviour laserEnemy;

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

    void onLaserHit(RaycastHit2D hit, float hitTime)
    {
        HealthCounter healthCounter = hit.collider.gameObject.GetComponent<HealthCounter>();
        if (healthCounter != null)
        {
            healthCounter.getHit(damagePerSecond * hitTime, DamageType.Bullet);
        }
    }

    //Start Raycast - laser
    public void startRaycast()
    {
        raycastedBullet.setShooting(true);
    }

    //Stop Raycast - lazer
    public void stopRaycast()
    {
        raycastedBullet.setShooting(false);
    }
    //Charge laser gun
    public override void charge()
    {
        // The base call switches the charge meter to refilling before the ray is turned off.
        base.charge();
        stopRaycast();
    }

    //Use charges to burst laser
    public override void discharge()
    {
        base.discharge();
        startRaycast();
    }


}
