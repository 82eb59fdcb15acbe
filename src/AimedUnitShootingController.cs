/*
 * Keeps a unit's aim value, feeds it to the animator's aimingAngle float and mirrors it across the
 * network. On the side with authority, setAim turns a negative value into a left-facing turn plus
 * its magnitude, raises it to at least minAngle, then stores, animates and records it. The
 * shoot-state refresh message carries that value under category 'a'. On the other side it lands in
 * networkedPeerAim, and FixedUpdate eases the shown aim toward it on each physics step.
 */
using UnityEngine;

public class AimedUnitShootingController : MultiplayerUnitShootingManager, Aimable
{
    [SerializeField] private float minAngle;
    /// <summary>
    /// Both values start at 0.5, so a peer that has had no message yet starts matched and
    /// FixedUpdate leaves it alone.
    /// </summary>
    private float currentAim = 0.5f;
    private float networkedPeerAim = 0.5f;
    private UnitRotator rotator;

    protected override void Awake()
    {
        base.Awake();
        rotator = GetComponent<UnitRotator>();
    }

    public void setAim(float value)
    {
        changeAim(value);
    }

    private void changeAim(float value)
    {
        // The sign picks the facing: -0.8 turns the unit left and carries on as 0.8, while 0.8
        // keeps or turns it right.
        if (value < 0)
        {
            value = -value;
            checkRotator(right: false);
        }
        else
        {
            checkRotator(right: true);
        }
        if (value < minAngle)
        {
            value = minAngle;
        }
        // An unchanged value stops here, so the refresh timer is not reset and nothing is animated
        // or recorded.
        if (value == currentAim)
        {
            return;
        }
        resetRefreshing();
        this.currentAim = value;
        animator.SetFloat("aimingAngle", value);

        recorder.recordFloatAnimation(UnitFloatAnimationRecord.AIMING, value);
    }

    private void checkRotator(bool right)
    {
        // A turn is applied and recorded only when the facing actually changes.
        if (rotator.isFacingRight() != right)
        {
            rotator.setFacingRight(right, 1);
            recorder.recordRotatorState(right);
        }
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (!hasAuthority() && networkedPeerAim != currentAim)
        {
            // The aim closes a fifth of the gap per step, so 0.5 toward 1.0 goes to 0.6 and then
            // 0.68. Within 0.007 it snaps to the target, which makes the check above equal and
            // ends the easing.
            currentAim = Mathf.Lerp(currentAim, networkedPeerAim, 0.2f);
            if (Mathf.Abs(currentAim - networkedPeerAim) < 0.007f)
            {
                currentAim = networkedPeerAim;
            }
            animator.SetFloat("aimingAngle", currentAim);
            recorder.recordFloatAnimation(UnitFloatAnimationRecord.AIMING, currentAim);
        }
    }

    protected override void sendShootStateRefreshMessage()
    {
        base.sendShootStateRefreshMessage();
        sendNetworkBehaviourMessage(this.getBehaviourMessageBuilder('a').addFloats(currentAim), false, false);
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
    {
        switch (message.getCategory())
        {
            case 'a':
                this.networkedPeerAim = message.getNextFloat();
                break;

            default:
                base.receiveNetworkMessage(message);
                break;
        }
    }
}
