/*
 * Player-controlled character. On Start the camera follows it and the clone-created callback fires
 * with its unit id. On death it also records the dead animation and ends recording. When animated
 * it disables the collider, and for the local player it hides the unit controls. onDieFinal
 * reports the local player's death, or the remote one in SOLO_MODE.
 */
using UnityEngine;

public class PlayerCharacter : Character {
    protected UnitRecorder recorder;

    protected override void Awake() {
        base.Awake();
        recorder = GetComponent<UnitRecorder>();
    }

    protected virtual void Start() {
        CameraController.instance.setFollowTarget(transform);
        Singleton<GlobalCallbacksManager>.Instance.singleplayerCloneCreated(getUnitId());
    }

    public override void onDie(bool showAnimation = true) {
        base.onDie(showAnimation);
        recorder.recordBoolAnimation(UnitBoolAnimationRecord.DEAD, true);
        recorder.endOfRecord();
        if(showAnimation) {
            GetComponent<Collider2D>().enabled = false;
        }
        if(!isEnemy) {
            BaseUiManager.instance.showUnitControl(false);
        }
    }

    public override void onDieFinal() {
        base.onDieFinal();
        if (!isEnemy) {
            MainGameController.instance.OnLocalPlayerDied();
        } else if(SOLO_MODE) {
            MultiplayerGameController.GetInstance().OnRemotePlayerDied();
        }
    }
}
