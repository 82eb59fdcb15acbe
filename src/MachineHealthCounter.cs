/*
 * Machine health grows 1.2 times per enemy level above 1: level 1 gives 500, and level 3 gives
 * 500·1.44 = 720.
 */
using UnityEngine;

public class MachineHealthCounter : HealthCounter {
    private const int MACHINE_BASE_HEALTH = 500;
    private const float MACHINE_LEVEL_INCREMENT = 1.2f;

    protected override void Start() {
        // Set before base.Start so the base class reads it. The int cast drops any fraction.
        customMaxHealth = (int)(MACHINE_BASE_HEALTH * Mathf.Pow(MACHINE_LEVEL_INCREMENT,MainGameController.instance.getEnemiesLevel()-1));
        base.Start();
    }
}
