/*
 * When online, sends a unit's movement records to MultiplayerCloningManager instead of the base
 * recorder, choosing the host or peer slot; SetAsEnemy must run before Start to pick the right
 * slot.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class MultiplayerUnitRecorder : UnitRecorder, ISetEnemy {

	protected bool enemy;

	protected override void Start() {
		if(mNetworkBehaviour.OFFLINE_MODE){
			base.Start();
			return;
		}

		if(!enemy) {
			MultiplayerCloningManager.instance.createRecording(GetComponent<MultiplayerPlayerCharacter>().getUnitId(), new Vector3(transform.position.x, transform.position.y, 0), ConnectionController.getInstance().isHost());
		} else {
			MultiplayerCloningManager.instance.createRecording(GetComponent<MultiplayerPlayerCharacter>().getUnitId(), new Vector3(transform.position.x, transform.position.y, 0), !ConnectionController.getInstance().isHost());
		}
	}


	public override void addRecord(UnitRecord record) {
		if(mNetworkBehaviour.OFFLINE_MODE){
			base.addRecord(record);
			return;
		}
		// Same slot as in Start: a local unit on the host writes to the host slot, and an enemy
		// unit on the host writes to the peer slot.
		MultiplayerCloningManager.instance.addRecordToCurrent(record, !(ConnectionController.getInstance().isHost() == enemy));
	}

	public void SetAsEnemy()
	{
		enemy = true;
	}
}
