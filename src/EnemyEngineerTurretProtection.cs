/*
 * Polls the guarded turret's health every frame. Below full health it starts the manager's repair
 * and at full it stops it. At zero it enables the seekers on this object and stops polling.
 */
using UnityEngine;

#pragma warning disable CS0649 

public class EnemyEngineerTurretProtection : MonoBehaviour
{

    [SerializeField]
    private HealthCounter turret;

    private EngineerEnemyShootingManager manager;
    private EnemyTargetSeeker[] chasing;

    bool repairing = false;
    bool turretIsAlive = true;

    private void Awake()
    {
        manager = GetComponent<EngineerEnemyShootingManager>();
        // All seekers here are collected so they can be switched on when the turret is lost.
        chasing = GetComponents<EnemyTargetSeeker>();
    }

    private void Update()
    {
        if (turretIsAlive)
            CheckTurretHealth();
    }

    private void CheckTurretHealth()
    {
        float percentage = turret.getHealthPercentage();
        // Once zero is seen, turretIsAlive stays false and the turret is never checked again.
        if (percentage <= 0)
        {
            turretIsAlive = false;
            foreach (EnemyTargetSeeker seeker in chasing)
                seeker.enabled = true; //start seeking for player

        }
        else if (percentage < 1 && !repairing)
        {
            // The repairing flag keeps StartRepairing from being called every frame while the
            // turret is damaged.
            StartRepairing();
        }
        else if (percentage >= 1 && repairing)
        {
            StopRepairing();
        }
    }

    private void StartRepairing()
    {
        repairing = true;
        manager.StartRepairing();
    }

    private void StopRepairing()
    {
        repairing = false;
        manager.StopRepairing();
    }
}
