/*
 * Routes object throws through the network. Offline, it deducts and spawns locally. Online, the
 * authoritative side deducts once, then either broadcasts a Throw (host or solo) or sends a
 * ThrowSuggestion that the receiver turns into a Throw broadcast. Every receiver of Throw spawns
 * the object; receivers without authority also deduct, so counts match.
 */
using UnityEngine;

public class MultiplayerUnitObjectThrowing : UnitObjectThrowing {

    public enum NetworkMessage {

        Throw, ThrowSuggestion
    }

    protected override void Awake() {
        base.Awake();
    }

    protected override void spawnObject(Vector3 position, bool facingRight) {
        base.deductObjectCount();
        if (mNetworkBehaviour.OFFLINE_MODE) {
            base.spawnObject(position, facingRight);
            return;
        }
        if (hasAuthority()) {
            if (ConnectionController.getInstance().isHost() || mNetworkBehaviour.SOLO_MODE) {
                sendSpawnMessage(position, facingRight);
            } else {
                sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessage.ThrowSuggestion)
                    .addFloats(position.x, position.y)
                    .addBooleans(facingRight),
                    true, false);
            }
        }
    }
    /// <summary>
    /// This override is empty, so counting happens only through the explicit base.deductObjectCount
    /// calls in this class.
    /// </summary>
    protected override void deductObjectCount() {}

    private void sendSpawnMessage(Vector3 position, bool facingRight) {
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessage.Throw)
            .addFloats(position.x, position.y)
            .addBooleans(facingRight),
            true, true);
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        switch (message.Category) {
            case (byte) NetworkMessage.Throw:
                // The authoritative sender already deducted in spawnObject.
                if (!hasAuthority()) {
                    base.deductObjectCount();
                }
                // Arguments are evaluated left to right, so x, y and facing are read in the order
                // sendSpawnMessage wrote them.
                base.spawnObject(new Vector3(message.getNextFloat(), message.getNextFloat()), message.getNextBoolean());
                break;
            case (byte) NetworkMessage.ThrowSuggestion: // host is getting suggestion of spawning
                sendSpawnMessage(new Vector3(message.getNextFloat(), message.getNextFloat()), message.getNextBoolean());
                break;
        }
    }
}
