/*
 * A repair bot whose drone flies to a damaged friendly RepairableObject, heals it while close, and
 * flies back home when it has none. A search coroutine runs every second and claims the first free
 * object on the same side by registering as its repairer, so bots don't share targets. A repair
 * coroutine heals every 0.33 s and toggles the sparks. FixedUpdate moves the drone, vertically
 * first and then horizontally, with accelerating speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RepairBotController : MonoBehaviour, ISetEnemy, IUnitLevelScalable, Dieable {

    [SerializeField]
    private UnitRotator drone;
    [SerializeField]
    private GameObject sparks;

    [SerializeField]
    private float droneMaxSpeed;
    [SerializeField]
    private float droneSpeeding;
    [SerializeField]
    private float ascendMaxSpeed;

    [SerializeField]
    private float repairRate;

    private RepairableObject target;
    /// <summary>
    /// The bot's own RepairableObject, excluded from the search so it never repairs itself.
    /// </summary>
    private RepairableObject thisTarget;
    /// <summary>
    /// The drone's world position at Start; the drone returns here when it has no target.
    /// </summary>
    private Vector3 homePosition;
    private bool isEnemy;

    private float currentXSpeed;
    private float currentYSpeed;

    // Use this for initialization
    void Start() {
        thisTarget = GetComponent<RepairableObject>();
        homePosition = drone.transform.position;

        StartCoroutine(findRepairTargetRoutine());
        StartCoroutine(repairRoutine());
    }

    private void FixedUpdate() {
        regulateHeight();
        regulatePosition();
    }

    IEnumerator findRepairTargetRoutine() {
        while (true) {
            yield return new WaitForSeconds(1);

            if (!hasTarget()) {
                foreach (RepairableObject repObj in RepairableObject.getRepairableObjects()) {
                    // Skips the bot itself, objects that are not repairable, the other side, and
                    // objects another bot has claimed; break keeps only the first match.
                    if (repObj != thisTarget && repObj.canRepair() && isEnemy == repObj.isEnemy()
                        && repObj.getRepairer() == null) {
                        target = repObj;
                        target.setRepairer(gameObject);
                        break;
                    }
                }
            }
        }
    }

    IEnumerator repairRoutine() {
        while (true) {
            yield return new WaitForSeconds(.33f);
            // Distance is the x gap plus the y gap; a spot at (5,3) and a drone at (4,2.5) give
            // 1.5, which is close enough. The 0.33 factor matches the wait, so repairRate is
            // health per second.
            if (hasTarget() && getDistanceFromTarget() < 2) {
                target.repair(repairRate * .33f);

                if (!sparks.activeSelf) {
                    sparks.SetActive(true);
                }
            } else {
                if (sparks.activeSelf) {
                    sparks.SetActive(false);
                }
            }
        }
    }

    private void regulatePosition() {
        // Aims for the repair spot when there is a target, otherwise for home.
        float targetX = homePosition.x;

        if (hasTarget()) {
            targetX = target.getRepairSpot().position.x;
        }

        if (targetX != drone.transform.position.x) {
            // Speed grows by droneSpeeding per second and can pass droneMaxSpeed by one step's
            // increment before it stops growing.
            if (currentXSpeed < droneMaxSpeed) {
                currentXSpeed += Time.fixedDeltaTime * droneSpeeding;
            }

            bool towardTheRight = targetX > drone.transform.position.x;

            if (drone.isFacingRight() != towardTheRight) {
                drone.setFacingRight(towardTheRight);
            }

            drone.transform.position = new Vector3(drone.transform.position.x + currentXSpeed * Time.fixedDeltaTime * (towardTheRight ? 1 : -1)
                                        , drone.transform.position.y, drone.transform.position.z);

            // Passing the target snaps onto it and resets the speed, so each new move starts from
            // rest.
            if ((towardTheRight && drone.transform.position.x > targetX)
                 || (!towardTheRight && drone.transform.position.x < targetX)) {
                drone.transform.position = new Vector3(targetX, drone.transform.position.y, drone.transform.position.z);
                currentXSpeed = 0;
            }
        } else {
            // At rest the drone faces the target, or faces left when parked at home.
            if (hasTarget()) {
                if ((drone.transform.position.x < target.transform.position.x) != drone.isFacingRight()) {
                    drone.setFacingRight((drone.transform.position.x < target.transform.position.x));
                }
            } else {
                if (drone.isFacingRight()) {
                    drone.setFacingRight(false);
                }
            }
        }
    }

    private void regulateHeight() {

        float targetY = homePosition.y;

        if (hasTarget()) {
            targetY = target.getRepairSpot().position.y;
        }

        if (targetY != drone.transform.position.y) {
            // Vertical speed also grows by droneSpeeding per second, capped near ascendMaxSpeed.
            if (currentYSpeed < ascendMaxSpeed) {
                currentYSpeed += Time.fixedDeltaTime * droneSpeeding;
            }


            drone.transform.position = new Vector3(drone.transform.position.x,
                                                drone.transform.position.y + Time.fixedDeltaTime * currentYSpeed
                                                    *  (targetY > drone.transform.position.y ? 1 : -1)
                                                , drone.transform.position.z);

            // Within one step of the target height it snaps there and stops.
            if (Mathf.Abs(drone.transform.position.y - targetY) < Time.fixedDeltaTime * currentYSpeed) {
                drone.transform.position = new Vector3(drone.transform.position.x, targetY, drone.transform.position.z);
                currentYSpeed = 0;
            }
        }
    }

    /// <summary>
    /// Has a side effect: a target that is gone, inactive or no longer repairable is released
    /// (repairer cleared) and forgotten. Each call can therefore free a finished object for other
    /// bots.
    /// </summary>
    private bool hasTarget() {
        bool returner = target != null && target.gameObject.activeInHierarchy && target.canRepair();
        if (!returner && target != null) {
            target.setRepairer(null);
            target = null;
        }

        return returner;
    }

    public void SetAsEnemy() {
        isEnemy = true;
    }

    public void setLevel(int level) {
        // Multiplies the serialized rate, so every call compounds; level 3 gives 1.21 times the
        // rate.
        repairRate *= Mathf.Pow(1.1f, level - 1);
    }

    private float getDistanceFromTarget() {
        return Mathf.Abs(target.getRepairSpot().position.x - drone.transform.position.x)
            + Mathf.Abs(target.getRepairSpot().position.y - drone.transform.position.y);
    }

    public void onDie(bool showAnimation = true) {
        this.enabled = false;
    }

    public void onDieFinal() {}
}
