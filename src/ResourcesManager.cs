/*
 * Caches settings assets and the health bar prefab loaded from Resources. initialise preloads the
 * three settings assets, and each getter reloads its asset whenever its field is null, so callers
 * get a value even before initialise runs.
 */
using UnityEngine;

public class ResourcesManager : Singleton<ResourcesManager> {

    private UnitsSettings units;
    private BaseSettings baseSettings;
    private CapsuleSettings capsuleSettings;
    private GameObject healthBar;

    public void initialise() {
        units = Resources.Load<UnitsSettings>("Settings/Singleplayer/Units");
        baseSettings = Resources.Load<BaseSettings>("Settings/Base/BaseSettings");
        capsuleSettings = Resources.Load<CapsuleSettings>("Settings/Capsules");
    }

    public UnitsSettings getUnits() {
        if (units == null) {
            units = Resources.Load<UnitsSettings>("Settings/Singleplayer/Units");
        }
        return units;
    }

    public BaseSettings getBaseSettings() {
        if (baseSettings == null) {
            baseSettings = Resources.Load<BaseSettings>("Settings/Base/BaseSettings");
        }
        return baseSettings;
    }

    public CapsuleSettings getCapsuleSettings() {
        if(capsuleSettings == null) {
            capsuleSettings = Resources.Load<CapsuleSettings>("Settings/Capsules");
        }

        return capsuleSettings;
    }

    public GameObject getHealthBar() {
        if(healthBar == null) {
            // Caches the loaded prefab itself, not an instance, and resets its position to the
            // origin once, on first load.
            healthBar = Resources.Load<GameObject>("prefabs/HealthBar");
            healthBar.transform.position = new Vector3(0f, 0f, 0f);
        }
        return healthBar;
    }
}
