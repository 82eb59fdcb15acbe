/*
 * Fires one shot per press and keeps a shot counter that is sent to other peers. A peer that
 * receives a higher count replays one shot and adopts that count.
 */
using UnityEngine;

public class UnitCooldownedShootingManager : MultiplayerUnitShootingManager {
	[SerializeField] protected float cooldown;

    short shotCount;

    /// <summary>
    /// Releases are ignored, and cooldown is only passed to the UI display in this class.
    /// </summary>
    public override void shoot(bool on)
    {
        if (on)
        {
            shootOnce();
        }
	}

    protected virtual void shootOnce()
    {
        shotCount++;
        setShootAnim();
        if (!isEnemy)
        {
            showCooldown();
        }

        if (!OFFLINE_MODE && hasAuthority())
        {
            sendShootMessage();
        }

    }

    protected virtual void setShootAnim()
    {
        animator.SetTrigger("shooting");
        recorder.recordTriggerAnimation(3);
    }

    protected virtual void showCooldown()
    {
        BaseUiManager.instance.getUnitControl().showShootCooldown(cooldown);
    }

    void sendShootMessage()
    {
        sendNetworkBehaviourMessage(
            getBehaviourMessageBuilder('c')
            .addShorts(shotCount), false, false);

        // The count is sent again 0.25 s later; the receiver ignores a duplicate with an equal
        // count.
        Invoker.InvokeDelayed(new Invokable(() => {
            sendNetworkBehaviourMessage(
            getBehaviourMessageBuilder('c')
            .addShorts(shotCount), false, false);
        }), 0.25f);
    }

	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
	{
        char category = message.getCategory();

        if (category == 'c')
        {
            short sc = message.getNextShort();
            if (sc > shotCount)
            {
                // Setting the count one below makes shootOnce land exactly on the received count:
                // local 4, received 5 gives 4, then 5. A jump from 4 to 7 plays a single shot.
                shotCount = (short)(sc - 1);
                shootOnce();
            }
        }
    }

}
