/*
 * Health counter that applies damage and death only on the side with authority and sends the
 * result to the peer. After a hit the refresh interval drops to 0.2 seconds. FixedUpdate sends the
 * current health whenever the accumulated time passes that interval, and grows it by 2.5 times
 * after each send. Health and Die messages from the peer update the copy on the other side.
 */
using UnityEngine;

public class MultiplayerHealthCounter : HealthCounter
{
    private float currentRefreshTime;
    private float firstRefreshTime = 0.2f;
    private float refreshTime = 5f;

    public override void getHit(float damage, DamageType type = DamageType.Bullet)
    {
        if (hasAuthority())
        {
            base.getHit(damage, type);
            refreshTime = firstRefreshTime;
        }
    }

    private void sendHealthRefreshMessage()
    {
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.Health).addFloats(currentHealth), false, false);
    }

    private void setHealth(float amount)
    {
        // Received health is ignored once the unit is dead or already at zero, so a late refresh
        // cannot raise it again.
        if (dead)
        {
            return;
        }
        if (currentHealth <= 0)
        {
            return;
        }
        currentHealth = amount;
        changeHealth(0);
    }

    protected void FixedUpdate()
    {
        if (hasAuthority() && !OFFLINE_MODE)
        {
            currentRefreshTime += Time.fixedDeltaTime;
            if (currentRefreshTime > refreshTime)
            {
                currentRefreshTime = 0;
                // The gaps between sends back off as 0.2, 0.5, 1.25 and 3.125 seconds until the
                // next hit shortens them again.
                refreshTime *= 2.5f;
                sendHealthRefreshMessage();
            }
        }
    }

    protected override void die()
    {
        if (dead)
        {
            return;
        }

        // Without authority this call does nothing, and that copy dies only through the Die
        // message, which calls the base directly.
        if (hasAuthority())
        {
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.Die), true, false);
            base.die();
        }
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
    {
        switch ((NetworkMessageType)message.Category)
        {
            case NetworkMessageType.Health:
                setHealth(message.getNextFloat());
                break;

            case NetworkMessageType.Die:
                base.die();
                break;
        }
    }

    public enum NetworkMessageType
    {
        Health, Die
    }
}
