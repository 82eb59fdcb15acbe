/*
 * Replaces jumping with a fuel-limited jetpack. While jumping, each fixed step pushes the body up
 * and burns fuel, and thrust stops when fuel runs out. When not jumping, fuel refills over
 * refuelTime seconds. Fuel runs from 0 to 1 and is shown as the charge level for the player's
 * unit. Ground contact and thrust are passed to the animator and recorder.
 */
using UnityEngine;

public class JetpackMovement : MultiplayerUnitMovement {

    [SerializeField]
    private float fuelCapacity;
    [SerializeField]
    private float jetPower;
    [SerializeField]
    private float refuelTime;

    private float currentFuel;

    private bool animatingOnGround;

    protected override void Awake() {
        base.Awake();
        currentFuel = 1f;
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        calculateFuel();
        checkGroundAnim();
    }

    private void flyUp() {
		// Force is divided by upward speed / 5 whenever upward speed is above 0.5, with that
		// divisor never below 1, so the climb flattens out. At 10 units/s upward the force halves.
		float ourPower = jetPower * Time.fixedDeltaTime * 30;
		float mult = 1f;
		if (body.velocity.y > 0.5f) {
			mult = (body.velocity.y / 5);
			if (mult < 1f) {
				mult = 1f;
			}
		}
		body.AddForce(new Vector2 (0, ourPower / mult));
		// ourPower / jetPower is 30 * fixedDeltaTime, so fuel drops by fixedDeltaTime / (2 *
		// fuelCapacity) per step. With fuelCapacity 3, a full tank lasts 6 s.
		currentFuel -= ourPower / jetPower / (fuelCapacity * 60);
    }

    protected override void startJumping(bool on) {
        jumping = on;

        if (on) {
            setPropulsionAnim(1f);
        } else {
            setPropulsionAnim(0f);
        }
    }

    private void calculateFuel() {
        if (jumping) {
            if (currentFuel <= 0f) {
                // Stopping on empty also resets the propulsion animation to 0.
                startJumping(false);
            } else {
                flyUp();
            }
        } else {
            currentFuel += Time.fixedDeltaTime / refuelTime;
            if (currentFuel > 1f) {
                currentFuel = 1f;
            }
        }
        if (!isEnemy) {
            BaseUiManager.instance.getUnitControl().showChargeLevel(currentFuel);
        }
    }

    private void checkGroundAnim() {
        if(groundChecker.isOnGround() != animatingOnGround) {
            setanimatingOnGround();
        }
    }

    private void setanimatingOnGround() {
        animatingOnGround = groundChecker.isOnGround();
        this.animator.SetBool("onground", animatingOnGround);
        this.recorder.recordBoolAnimation((byte)UnitRecorder.unitAnimationVariable.ON_GROUND, animatingOnGround);
    }

    private void setPropulsionAnim(float propulsion) {
        animator.SetFloat("propulsion", propulsion);
		recorder.recordFloatAnimation((byte)UnitRecorder.unitAnimationVariable.PROPULSION, propulsion);
    }
}
