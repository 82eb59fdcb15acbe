/*
 * A health target that repair bots can find and claim. Each instance adds itself to a static
 * registry in Awake. Queries prune destroyed or inactive entries and return the list itself.
 * Because Awake runs once, an object pruned while inactive is not re-added later. The repair spot
 * falls back to the object's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class RepairableObject : MonoBehaviour, Repairable, ISetEnemy {

    [SerializeField]
    private HealthCounter healthCounter;
    [SerializeField]
    private Transform repairSpot;

    private bool enemy;
    private static List<RepairableObject> repairableObjects = new List<RepairableObject>();

    /// <summary>
    /// The bot that has claimed this object, or null; bots use it to avoid sharing a target.
    /// </summary>
    private GameObject repairer;

    private void Reset() {
        healthCounter = GetComponent<HealthCounter>();
    }

    private void Awake() {
        repairableObjects.Add(this);
    }

    public void repair(float health) {
        // Heals by passing a negative hit through the health counter.
        healthCounter.getHit(-health, DamageType.Bullet);
    }

    public bool canRepair() {
        // From 99.9% health upward the object no longer counts as damaged.
        return healthCounter.isCounting() && healthCounter.getHealthPercentage() < 0.999f;
    }

    public bool isEnemy() {
        return enemy;
    }

    public void SetAsEnemy() {
        enemy = true;
    }

    public Transform getRepairSpot() {
        if (repairSpot != null) {
            return repairSpot;
        }

        return transform;
    }

    public GameObject getRepairer() {
        return repairer;
    }

    public void setRepairer(GameObject repairer) {
        this.repairer = repairer;
    }

    public static List<RepairableObject> getRepairableObjects() {
        // Pruning happens in place on the shared list, and callers receive that same list.
        repairableObjects.RemoveAll(inactiveRepairbleObject);
        return repairableObjects;
    }

    private static bool inactiveRepairbleObject(RepairableObject obj) {
        return obj == null || !obj.gameObject.activeInHierarchy;
    }
}
