/*
 * Turns jumping into a single networked impulse. Pressing jump sends a JUMPING_2 message and shows
 * the cooldown for the player's unit, and releasing does nothing. Receiving the message sets
 * upward speed, fires the jumping trigger and records it.
 */
using UnityEngine;

public class ReaperMovementController : MultiplayerUnitMovement {

    [SerializeField]
    private float jumpCooldown;

    public override void jumpUp(bool on) {
        if (!on) return;
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)UnitRecorder.unitAnimationVariable.JUMPING_2), false, true);
        if (!isEnemy) {
            BaseUiManager.instance.getUnitControl().showJumpCooldown(jumpCooldown);
        }
    }

    private void jumpOnce() {
        body.velocity = new Vector2(body.velocity.x, jumpSpeed);
        animator.SetTrigger("jumping");
        recorder.recordTriggerAnimation((byte)UnitRecorder.unitAnimationVariable.JUMPING_2);
    }

    /// <summary>
    /// Left empty; the jump itself only runs from receiveNetworkMessage through jumpOnce.
    /// </summary>
    protected override void startJumping(bool on){ }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        // Every other category goes to the base handler.
        if(message.getCategory() == (byte)UnitRecorder.unitAnimationVariable.JUMPING_2) {
            jumpOnce();
        } else {
            base.receiveNetworkMessage(message);
        }
    }
}
