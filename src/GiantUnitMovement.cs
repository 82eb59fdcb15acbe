/*
 * Adds a stop switch and a manual jump to the shared multiplayer movement. performJump launches
 * the body and starts the UI cooldown. FixedUpdate ends the jump on landing with a camera shake.
 * setRunning zeroes horizontal speed while the unit is stopped.
 */
using UnityEngine;

public class GiantUnitMovement : MultiplayerUnitMovement {

    private bool stopped;
    private float jumpTime;

    [SerializeField]
    private float jumpCooldown;

    public void startMoving() {
        this.stopped = false;
    }

    public void stopMoving() {
        this.stopped = true;
    }

    /// <summary>
    /// Overridden as empty, so the base class's version never runs for this unit.
    /// </summary>
    protected override void setJumping() {
        
    }

    public override void jumpUp(bool on) {
        if (on && groundChecker.isOnGround()) {
            base.jumpUp(on);
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        // The 0.3 s grace after performJump stops the landing check from firing right at launch,
        // while the unit still touches the ground. Zero vertical velocity then confirms the
        // landing.
        if (jumping && !stopped && groundChecker.isOnGround() && jumpTime + 0.3f < Time.timeSinceLevelLoad) {
            if (body.velocity.y == 0f) {
                jumping = false;
                base.jumpUp(false);
                CameraController.instance.cameraShake(0.04f, transform.position, 1f);
            }
        }
    }

    public bool isStopped() {
        return this.stopped;
    }

    public void performJump() {
        jumpTime = Time.timeSinceLevelLoad;
        jumping = true;
        body.velocity = new Vector2(body.velocity.x, jumpSpeed);
        if (!isEnemy) {
            BaseUiManager.instance.getUnitControl().showJumpCooldown(jumpCooldown);
        }
    }

    public void performStomp() {
        CameraController.instance.cameraShake(0.03f, transform.position, 0.75f);
    }

    protected override void setRunning() {
        if (this.stopped) {
            if(body.velocity.x != 0f) {
                body.velocity = new Vector2(0f, body.velocity.y);
            }
        } else {
            base.setRunning();
        }
    }
}
