/*
 * Sweeps a rotating part back and forth between two angles while idle. It raycasts from its muzzle
 * for targets on the opposing side's layers and turns shooting on or off through the base class,
 * but only once a change in what the ray sees has lasted longer than shootingTimeout. Rotation
 * pauses while shooting, so the barrel holds its aim on the target. The copy with authority
 * broadcasts its angle and sweep direction every 0.3 s, and other copies pull toward that state in
 * stateReceived.
 */
using UnityEngine;

public class AimingTurretEquipmentShootingController : TurretEquipmentShootingController
{
    [SerializeField]
    private float aimingDistance;
    [SerializeField]
    private float shootingTimeout;
    [SerializeField]
    private Transform rotatingPart;
    [SerializeField]
    private float aimingSpeed;
    [SerializeField]
    private float minRotation;
    [SerializeField]
    private float maxRotation;

    /// <summary>
    /// True while the sweep is lowering the angle toward minRotation.
    /// </summary>
    private bool rotatingDown;

    /// <summary>
    /// Chosen in Start from the two serialized masks, depending on which side the turret belongs
    /// to.
    /// </summary>
    private LayerMask targetLayers;
    [SerializeField]
    private LayerMask enemyLayers;
    [SerializeField]
    private LayerMask allyLayers;

    /// <summary>
    /// Seconds the raycast result has disagreed with hasTarget; any agreeing step resets it.
    /// </summary>
    private float targetChangeWaitTime;
    private bool hasTarget;

    private float syncInterval = 0.3f;
    private float timeSinceLastSync;

    /// <summary>
    /// Set when the last received direction disagreed with the local one, so a direction is only
    /// adopted after two disagreeing messages in a row.
    /// </summary>
    private bool differentDirectionLastTime;

    protected override void Awake() {
        base.Awake();
        
    }

    protected virtual void Start() {
        if (isEnemy) {
            targetLayers = allyLayers;
        } else {
            targetLayers = enemyLayers;
        }
    }
    /// <summary>
    /// Sync still runs after death, as long as this copy has authority and the game is online.
    /// </summary>
    protected void FixedUpdate() {
        if (!dead) {
            if (!shooting && rotatingPart != null) {
                rotate();
            }

            checkForEnemy();
        }

        if (hasAuthority() && !OFFLINE_MODE) {
            syncState();
        }
    }

    private void checkForEnemy() {
        Vector3 shootDir = shootplace.rotation * Vector3.right;
        // The ray runs along shootplace's local right axis, out to aimingDistance.
        RaycastHit2D hit = Physics2D.Raycast(shootplace.position, shootDir, aimingDistance, targetLayers);

        // A hit on layer 19 counts as no target. Example: with shootingTimeout 0.05 and a 0.02 s
        // step, the new result must last three steps (0.06 > 0.05) before shooting starts or
        // stops.
        if (hasTarget == (hit.collider != null && hit.collider.gameObject.layer != 19)) {
            targetChangeWaitTime = 0;
        } else {
            targetChangeWaitTime += Time.fixedDeltaTime;

            if (targetChangeWaitTime > shootingTimeout) {
                hasTarget = hit.collider != null && hit.collider.gameObject.layer != 19;
                setShooting(hasTarget);
            }
        }
    }

    private void rotate() {
        if (!rotatingDown) {
            rotatingPart.localEulerAngles = new Vector3(0, 0, getCurrentRotation() + aimingSpeed * Time.fixedDeltaTime);
            // The angle can pass maxRotation by up to one step before the direction flips; the
            // same holds at minRotation.
            if (getCurrentRotation() > maxRotation) {
                rotatingDown = !rotatingDown;
            }
        } else {
            rotatingPart.localEulerAngles = new Vector3(0, 0, getCurrentRotation() - aimingSpeed * Time.fixedDeltaTime);
            if (getCurrentRotation() < minRotation) {
                rotatingDown = !rotatingDown;
            }
        }
    }

    /// <summary>
    /// Maps Unity's 0–360 z angle into -180..180 so that limits can be negative, e.g. 350 becomes
    /// -10.
    /// </summary>
    private float getCurrentRotation() {
        if (rotatingPart.localEulerAngles.z < 180) {
            return rotatingPart.localEulerAngles.z;
        }

        return rotatingPart.localEulerAngles.z - 360;
    }

    private void syncState() {
        if (rotatingPart == null) {
            return;
        }

        timeSinceLastSync += Time.fixedDeltaTime;
        // Sends at most one message per step, once more than 0.3 s has built up since the last
        // one.
        if (timeSinceLastSync > syncInterval) {
            timeSinceLastSync = 0;
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder('r')
                .addFloats(getCurrentRotation())
                .addBooleans(rotatingDown), false, false);
        }
    }

    private void stateReceived(float rotation, bool rotatingDown) {
        // Moves 30% of the way toward the received angle, using syncInterval as the lerp factor,
        // instead of snapping.
        rotatingPart.localEulerAngles = new Vector3(0, 0, 
            Mathf.Lerp(getCurrentRotation(), rotation, syncInterval));

        // Trace: a first mismatch only sets the flag, a second mismatch in a row adopts the
        // received direction, and any matching message clears the flag.
        if (rotatingDown != this.rotatingDown) {
            if (differentDirectionLastTime) {
                differentDirectionLastTime = false;
                this.rotatingDown = rotatingDown;
            }

            differentDirectionLastTime = true;
        } else {
            differentDirectionLastTime = false;
        }

    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        base.receiveNetworkMessage(message);
        switch (message.getCategory()) {
            case 'r':
                // The reads must follow the order written in syncState: the float first, then the
                // boolean.
                stateReceived(message.getNextFloat(), message.getNextBoolean());
                break;
        }
    }
}
