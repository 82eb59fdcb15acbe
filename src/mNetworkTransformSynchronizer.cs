/*
 * The authoritative side sends its position refreshRate times per second, tagged 'P', or 'R'/'L'
 * for facing when rotator sync is on. Receivers move a fraction of the way toward each received
 * point. They jump straight there only after several consecutive far updates, so small jitter is
 * smoothed and large gaps eventually close. Facing flips only after consecutive messages disagree
 * with the current facing. onDieFinal stops all sending.
 */
using UnityEngine;

/// <summary>
/// Synchronizes transform across network.
///
/// If unit has a rotator, this script will also sychronize rotation between clients. In this case, the graphics MUST BE rotated
/// using rotator, otherwise this component will save incorrect rotational data.
/// </summary>
[DisallowMultipleComponent]
public class mNetworkTransformSynchronizer : mNetworkBehaviour, Dieable {
    private const int ROTATOR_SNAP_COUNT = 2;

    /// <summary>
    /// Number of consecutive out-of-range updates on one axis before the position jumps exactly to
    /// the received point.
    /// </summary>
    [SerializeField]
    private int snapUpdates = 4;
    private int currentSnapUpdatesX;
    private int currentSnapUpdatesY;
    /// <summary>
    /// Fraction of the remaining gap closed per received message.
    /// </summary>
    [SerializeField]
    private float lerpCoeficent = 0.3f;
    [Range(0.1f, 100.0f)]
    [SerializeField]
    private float snapDistance = 1.0f;
    [Range(1, 20)]
    [SerializeField]
    private int refreshRate;
    [SerializeField]
    private bool synchronizeUnitRotator = false;

    private UnitRotator rotator;
    private float lastUpdate;
    private int currentRotatorSnapCount = 0;
    private Vector3 positionVector3Holder = new Vector3(0, 0, 0);

    private bool synchronize = true;

    protected override void Awake() {
        base.Awake();
        rotator = GetComponent<UnitRotator>();
        // Delays the first send. With refreshRate 10 (0.1 s), lastUpdate becomes now + 0.3, so the
        // send condition first holds after 0.4 seconds.
        lastUpdate = Time.fixedTime + getRefreshTime()*3;
        if (mNetworkBehaviour.OFFLINE_MODE) {
            enabled = false;
        }
    }

    void FixedUpdate() {
        // Only the side with authority sends; the others only receive.
        if (!mNetworkBehaviour.OFFLINE_MODE && hasAuthority() && synchronize && (lastUpdate + getRefreshTime() < Time.fixedTime)) {
            lastUpdate = Time.fixedTime;
            if (synchronizeUnitRotator) {
                refreshPositionAndRotator();
            } else {
                refreshPosition();
            }
        }
    }

    private float getRefreshTime() {
        return 1.0f/refreshRate;
    }

    private void refreshPosition() {
        mNetworkBehaviourMessageBuilder builder = getBehaviourMessageBuilder('P');
        builder.addFloats(transform.position.x, transform.position.y);
        sendNetworkBehaviourMessage(builder, false, false);
    }

    private void refreshPositionAndRotator() {
        if (rotator.isFacingRight()) {
            mNetworkBehaviourMessageBuilder builder = getBehaviourMessageBuilder('R');
            builder.addFloats(transform.position.x, transform.position.y);
            sendNetworkBehaviourMessage(builder, false, false);
        } else {
            mNetworkBehaviourMessageBuilder builder = getBehaviourMessageBuilder('L');
            builder.addFloats(transform.position.x, transform.position.y);
            sendNetworkBehaviourMessage(builder, false, false);
        }
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        switch (message.getCategory()) {
            case 'P': // position update only
                setPosition(message);
                break;
            case 'L':  // position update and set rotator to left
                setRotator(false);
                setPosition(message);
                break;
            case 'R':  // position update and set rotator to right
                setRotator(true);
                setPosition(message);
                break;
            default:
                break;
        }
    }

    private void setRotator(bool right) {
        // Example with ROTATOR_SNAP_COUNT 2: while facing right, an 'L' raises the count to 1 and
        // nothing changes. A second 'L' flips the rotator to left and resets the count. An 'R' in
        // between also resets the count.
        if (rotator.isFacingRight() != right) {
            currentRotatorSnapCount++;
            if (currentRotatorSnapCount >= ROTATOR_SNAP_COUNT) {
                rotator.setFacingRight(right, 1);
                currentRotatorSnapCount = 0;
            }
        } else {
            currentRotatorSnapCount = 0;
        }
    }

    private void setPosition(mNetworkBehaviourMessage message) {
        // Arguments are evaluated left to right, so the first float read is x and the second is y,
        // matching the send order.
        calculateNewPosition(transform.position.x, transform.position.y, message.getNextFloat(), message.getNextFloat());
        // The holder's z is never written, so it stays 0 and the object's z becomes 0.
        transform.position = positionVector3Holder;
    }

    private void calculateNewPosition(float oldX, float oldY, float newX, float newY) {
        // Example with snapDistance 1 and lerp 0.3: old x 0 and new x 0.5 gives 0.15 and resets
        // the x counter. A gap of 2 is lerped for three messages; on the fourth, both x and y are
        // set exactly.
        if (Mathf.Abs(oldX - newX) < snapDistance) {
            currentSnapUpdatesX = 0;
            positionVector3Holder.x = Mathf.Lerp(oldX, newX, lerpCoeficent);
        } else {
            currentSnapUpdatesX++;
            if (currentSnapUpdatesX >= snapUpdates) {
                positionVector3Holder.x = newX;
                positionVector3Holder.y = newY;
                // Returning here skips the y check and its counter for this message.
                return;
            }
            positionVector3Holder.x = Mathf.Lerp(oldX, newX, lerpCoeficent);    
        }

        if (Mathf.Abs(oldY - newY) < snapDistance) {
            currentSnapUpdatesY = 0;
            positionVector3Holder.y = Mathf.Lerp(oldY, newY, lerpCoeficent);
        } else {
            currentSnapUpdatesY++;
            if (currentSnapUpdatesY >= snapUpdates) {
                positionVector3Holder.y = newY;
                positionVector3Holder.x = newX;
                return;
            }
            positionVector3Holder.y = Mathf.Lerp(oldY, newY, lerpCoeficent);    
        }
    }

    public void onDie(bool showAnimation = true) {}

    public void onDieFinal() {
        // Stops sending; onDie leaves synchronization running until this final death call.
        synchronize = false;
        enabled = false;
    }
}
