/*
 * Registers a shootable target with the multiplayer target manager when online, and falls back to
 * the base behaviour offline.
 */
using System;
using Random = UnityEngine.Random;

public class mShootingTarget : ShootableTarget {


    protected override void Start() {
        if (mNetworkBehaviour.OFFLINE_MODE) {
            base.Start();
            return;
        }

        if (IsPlayer) {
            // The flag is enemy XOR host. On the host, a non-enemy target gives true and an enemy
            // target gives false; on a client it is the reverse.
            MultiplayerEnemyTargetsManager.instance.addPlayerTarget(this, enemy == !ConnectionController.getInstance().isHost());
        } else {
            MultiplayerEnemyTargetsManager.instance.addCloneTarget(this, enemy == !ConnectionController.getInstance().isHost());
        }
    }

    public override void activateTarget(bool on) {
        if (mNetworkBehaviour.OFFLINE_MODE) {
            base.activateTarget(on);
            return;
        }

        // Online, the manager rebuilds its target lists instead of running the base activation.
        activeTarget = on;
        MultiplayerEnemyTargetsManager.instance.updateTargetsList();
    }


}
