/*
 * Runs an AI unit's laser: Start chooses the laser component by the inherited enemy flag,
 * activates its object, turns the ray off and listens for hits. Each hit damages the struck
 * HealthCounter by damagePerSecond times hitTime. charge and discharge switch the ray off and on.
 */
using UnityEngine;

public class AndroidEnemyShootingManager : AIShootingManager {
    [SerializeField]
    GameObject laserGO;
    [SerializeField]
    GameObject laserEnemyGO;
    [SerializeField]
    MonoBehaviour laser;
    [SerializeField]
    MonoBehaviour laserEnemy;



    RaycastedBullet raycastedBullet;
    // Use this for initialization
    protected void Start () {
        if (!enemy)
        {
            raycastedBullet = (RaycastedBullet)laser;
            laserGO.SetActive(true);
            laserEnemyGO.SetActive(false);
        }
        else
        {
            raycastedBullet = (RaycastedBullet)laserEnemy;
            // laserGO may be left unassigned on enemy units, in which case the player-side object
            // is not touched.
            if (laserGO != null)
            {
                laserGO.SetActive(false);
            }
            laserEnemyGO.SetActive(true);
        }
        stopRaycast();

        raycastedBullet.setHitListener(onLaserHit);
    }

    /// <summary>
    /// Hits on colliders without a HealthCounter do nothing.
    /// </summary>
    private void onLaserHit(RaycastHit2D hit, float hitTime)
    {
        HealthCounter healthCounter = hit.collider.gameObject.GetComponent<HealthCounter>();
        if(healthCounter != null)
        {
            healthCounter.getHit(damagePerSecond * hitTime, DamageType.Bullet);
        }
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
