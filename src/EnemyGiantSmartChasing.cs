/*
 * Splits the base jump in two: the decision to jump only starts the animation, and performJump
 * later applies the upward velocity. stopMoving and startMoving freeze or resume running while the
 * unit keeps facing its target. performStomp shakes the camera at the unit's position.
 */
using UnityEngine;

public class EnemyGiantSmartChasing : EnemySmartChasing
{
    private bool stopped = false;
    private bool jumping = false;


    public void startMoving()
    {
        stopped = false;
    }

    public void stopMoving()
    {
        stopped = true;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (jumping)
        {
            // A vertical velocity of exactly zero is read as landed, and that is what ends the
            // jump animation set up by performJump.
            if (body.velocity.y == 0)
            {
                stopJumpingAnim();
                jumping = false;
            }
        }
    }

    protected override void chase()
    {
        if (stopped)
        {
            stopRunning();
            turnToTarget();
            return;
        }

        base.chase();
    }

    protected override void jump()
    {
        startJumpingAnim();
    }


    public void performJump()
    {
        base.jump();
        // Cancels the 0.4 s timed animation stop scheduled by the base jump, so the jump animation
        // lasts until landing is detected in FixedUpdate.
        CancelInvoke("stopJumpingAnim");
        jumping = true;
    }

    public void performStomp()
    {
        CameraController.instance.cameraShake(0.03f, transform.position, 0.3f);
    }
}
