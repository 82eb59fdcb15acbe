/*
 * Turns a helicopter gun part within rotation limits and keeps it in sync across the network.
 * runLeft and runRight set turn flags that FixedUpdate applies. Without authority, the part is
 * also stepped toward the last angle received in an 'r' message. refreshState sends the current
 * angle, doubling its interval after each send, and any input resets the interval to 0.2 s. Every
 * angle change is written to the unit recorder. Firing comes only from the shooting animation that
 * shootingRoutine switches on 3 s after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelicopterShootingController : MultiplayerUnitShootingManager, Runnable {
    [SerializeField]
    private Transform rotatingPart;
    [SerializeField]
    private float maxRotation;
    [SerializeField]
    private float minRotation;
    [SerializeField]
    private float rotatingSpeed;

    private bool rotLeft;
    private bool rotRight;
    private UnitRotator rotator;

    private float curRefreshTime;
    private float currentRefreshInterval = 0.2f;
    private float minRefreshInterval = 0.2f;

    protected float targetRotation;

    void Start() {
        rotator = GetComponent<UnitRotator>();
        StartCoroutine(shootingRoutine());
        targetRotation = rotatingPart.localEulerAngles.z;
    }

    /// <summary>
    /// Left empty, so shoot input does nothing; shooting starts from shootingRoutine.
    /// </summary>
    public override void shoot(bool on) {

    }

    /// <summary>
    /// The button is mapped through facing, so a mirrored unit turns the gun the opposite local way
    /// for the same button.
    /// </summary>
    public void runLeft(bool on) {
        if (rotator.isFacingRight()) {
            rotLeft = on;
        } else {
            rotRight = on;
        }
        // The reset makes the next sync go out within 0.2 s of any input change.
        currentRefreshInterval = minRefreshInterval;
    }

    public void runRight(bool on) {
        if (!rotator.isFacingRight()) {
            rotLeft = on;
        } else {
            rotRight = on;
        }
        currentRefreshInterval = minRefreshInterval;
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        // Right wins if both flags are set. rotate(false) raises z toward maxRotation and
        // rotate(true) lowers it toward minRotation.
        if (rotRight) {
            rotate(false);
        } else if (rotLeft) {
            rotate(true);
        }
        if (!hasAuthority()) {
            refreshStatePeer();
        }
    }

    private void rotate(bool left) {
        // No step is taken once the limit is reached. The overshoot from a step is clamped back to
        // the limit afterwards.
        if ((left && rotatingPart.localEulerAngles.z <= minRotation) || (!left && rotatingPart.localEulerAngles.z >= maxRotation)) {
            return;
        }
        float shift = rotatingSpeed * Time.fixedDeltaTime;
        if (left) {
            shift = -shift;
        }
        rotatingPart.localEulerAngles = new Vector3(0f, 0f, rotatingPart.localEulerAngles.z + shift);
        if (left) {
            if (rotatingPart.localEulerAngles.z < minRotation) {
                rotatingPart.localEulerAngles = new Vector3(0f, 0f, minRotation);
            }
        } else {
            if (rotatingPart.localEulerAngles.z > maxRotation) {
                rotatingPart.localEulerAngles = new Vector3(0f, 0f, maxRotation);
            }
        }
        // Each step is logged with the round time and the gun's part id.
        recorder.addRecord(new UnitPartRotationRecord(GameTimeController.instance.getCurrentRoundTime(),
            (byte)UnitRecorder.unitPartID.HELICOPTER_GUN, rotatingPart.localEulerAngles.z));
    }

    /// <summary>
    /// Sends after 0.2 s, then after 0.4, 0.8 and 1.6 s more. A gun with no new input is resent
    /// less and less often until input resets the interval.
    /// </summary>
    protected override void refreshState() {
        curRefreshTime += Time.fixedDeltaTime;
        if (curRefreshTime > currentRefreshInterval) {
            curRefreshTime = 0f;
            currentRefreshInterval *= 2f;
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)'r')
                                        .addFloats(rotatingPart.localEulerAngles.z), false, false);
        }
    }

    /// <summary>
    /// Moves at most rotatingSpeed * fixedDeltaTime per step toward targetRotation and snaps once
    /// within one step. Remote angles therefore change at the same rate as local turning.
    /// </summary>
    protected void refreshStatePeer() {
        if (targetRotation != rotatingPart.localEulerAngles.z) {
            float shift = rotatingSpeed * Time.fixedDeltaTime;
            if(Mathf.Abs(targetRotation - rotatingPart.localEulerAngles.z) <= shift) {
                rotatingPart.localEulerAngles = new Vector3(0f, 0f, targetRotation);
            } else {
                if(rotatingPart.localEulerAngles.z > targetRotation) {
                    shift = -shift;
                }
                rotatingPart.localEulerAngles = new Vector3(0f, 0f, rotatingPart.localEulerAngles.z + shift);
            }
            recorder.addRecord(new UnitPartRotationRecord(GameTimeController.instance.getCurrentRoundTime(),
            (byte)UnitRecorder.unitPartID.HELICOPTER_GUN, rotatingPart.localEulerAngles.z));
        }
    }

    private IEnumerator shootingRoutine() {
        Animator animator = GetComponent<Animator>();
        yield return new WaitForSeconds(3f);
        recorder.recordBoolAnimation((byte)UnitRecorder.unitAnimationVariable.SHOOTING, true);
        animator.SetBool("shooting", true);
    }

    /// <summary>
    /// Only 'r' is handled; it carries one float, the sender's gun angle.
    /// </summary>
    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        switch (message.getCategory()) {
            case 'r':
                targetRotation = message.getNextFloat();
                break;
            default:
                break;
        }
    }
}
