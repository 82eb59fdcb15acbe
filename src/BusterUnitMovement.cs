/*
 * Replaces ordinary jumping with a dash-jump that is broadcast as a network behaviour message. The
 * jump itself runs when a message of category JUMP_MESSAGE is received: it lifts the body and
 * locks the take-off facing, and FixedUpdate ends it on landing. While airborne, setRunning adds
 * run input to a fixed horizontal push.
 */
using UnityEngine;

public class BusterUnitMovement : MultiplayerUnitMovement
{
    private const byte JUMP_MESSAGE = 4;

    [SerializeField]
    private float jumpCooldown;
    [SerializeField]
    private float jumpHorizontalSpeed;

    private bool inJump;
    private bool inJumpRight;

    public override void jumpUp(bool on)
    {
        if (!on)
            return;

        sendNetworkBehaviourMessage(getBehaviourMessageBuilder(JUMP_MESSAGE), false, true);

        if(!isEnemy)
            BaseUiManager.instance.getUnitControl().showJumpCooldown(jumpCooldown);
    }

    private void jumpOnce()
    {
        inJump = true;
        body.velocity = new Vector2(body.velocity.x, jumpSpeed);
        animator.SetBool("jumping", true);
        recorder.recordBoolAnimation(UnitBoolAnimationRecord.JUMPING, true);
        // Facing is captured once, so turning in mid-air does not reverse the push.
        inJumpRight = rotator.isFacingRight();
    }

    private void stopJump()
    {
        inJump = false;
        animator.SetBool("jumping", false);
        recorder.recordBoolAnimation(UnitBoolAnimationRecord.JUMPING, false);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (inJump)
        {
            // Landing needs both exactly zero vertical speed and the ground check.
            if (body.velocity.y == 0 && groundChecker.isOnGround())
            {
                stopJump();
            }
        }
    }

    protected override void startJumping(bool on)
    {
    }

    protected override void setRunning()
    {
        if (!inJump)
            base.setRunning();
        else
        {
            // For example, jumpHorizontalSpeed 6 and runSpeed 2, facing right at take-off while
            // running left, gives 6 - 2 = 4.
            float velocity = inJumpRight ? jumpHorizontalSpeed : -jumpHorizontalSpeed;
            if (runningRight)
                velocity += runSpeed;
            if (runningLeft)
                velocity -= runSpeed;
            body.velocity = new Vector2(velocity, body.velocity.y);
        }
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
    {
        if (message.getCategory() == JUMP_MESSAGE)
        {
            jumpOnce();
        } else
            base.receiveNetworkMessage(message);
    }
}
