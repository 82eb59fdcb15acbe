/*
 * Spawns its configured enemy at its own transform when the scene starts.
 */
using UnityEngine;

public class SandboxEnemySlot : MonoBehaviour {

    [SerializeField]
    private UnitType unit;
    [SerializeField]
    private int level = 1;

    private void Start() {
        SpawnEnemy((int) unit, transform);
    }

    public GameObject SpawnEnemy(int contentId, Transform spawnPlace) {
        // Id 0 spawns nothing. Ids above 200 come from the equipment-unit settings and spawn using
        // only the position; all other ids spawn through the unit settings using the transform.
        if (contentId == 0) {
            return null;
        }
        bool equipmentUnitsRanked = contentId > 200;
        if (equipmentUnitsRanked) {
            return BaseSettings.getSettings().getEquipmentUnit(contentId).SpawnEquipmentUnit(spawnPlace.position, level);
        }
        return UnitsSettings.getUnit(contentId).SpawnEnemy(spawnPlace, level);
    }
}
