/*
 * Keeps movement recordings of units from past rounds and replays them as clones in the current
 * round. During a round, one recording for the host side and one for the peer side collect
 * UnitRecord entries. prepareForNextRound moves both into the shared static list and disables the
 * component until RoundStart re-enables it. Each fixed step, the peer with authority broadcasts a
 * SpawnClone message once a recording's spawn time is reached, and every peer spawns the clone
 * when it receives that message. Spawned recordings then play their entries as round time passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerCloningManager : mNetworkBehaviour, MissionController {

	public enum NetworkMessageType {		
		SpawnClone = 0,
	};

	/// <summary>
	/// Static, so it outlives the component between rounds; only clearCloningState empties it.
	/// Messages refer to recordings by their index in this list, so every peer must build it in the
	/// same order.
	/// </summary>
	protected static List<UnitMovementsRecord> cloneRecords = new List<UnitMovementsRecord>();

	public static MultiplayerCloningManager instance;

	protected UnitMovementsRecord hostCurrentMovementsRecord;
	protected UnitMovementsRecord peerCurrentMovementsRecord;


	public void MissionAwake() {
		instance = this;
		clearCloningState();
	}


	public void RoundStart() {
		enabled = true;
	}

	
	public void RoundAwake() { }
	

	public void createRecording(int unitId, Vector3 position, bool host) {
		if(host) {
			hostCurrentMovementsRecord = new UnitMovementsRecord(unitId, GameTimeController.instance.getCurrentRoundTime(), position, true);
		} else {
			peerCurrentMovementsRecord = new UnitMovementsRecord(unitId, GameTimeController.instance.getCurrentRoundTime(), position, false);
		}
	}


	public void addRecording(UnitMovementsRecord recording, bool host) {
		Debug.Log("Cloning recording added for host - " + host);
		// A recording with unit id 69 that belongs to the other side than the local one is
		// relabelled as id 70.
		if(recording.getUnitId() == 69 && host != ConnectionController.getInstance().isHost()) {
			recording.setUnitId(70);
		}
		if(host) {
			hostCurrentMovementsRecord = recording;
		} else {
			peerCurrentMovementsRecord = recording;
		}
	}


	public int GetLocalCloneCount() {
		// Computed from the round number, not from the stored list: in round 3 this returns 1.
		return MainGameController.instance.CurrentRound - 2;
	}


	public int getCloneCount() {
		return cloneRecords.Count;
	}


	public UnitMovementsRecord getCurrentRecording(bool host) {
		if(host) {
			return hostCurrentMovementsRecord;
		}
		return peerCurrentMovementsRecord;
	}


	/// <summary>
	/// The current recording for that side must already exist, made by createRecording or
	/// addRecording.
	/// </summary>
	public void addRecordToCurrent(UnitRecord record, bool host) {
		if(host) {
			hostCurrentMovementsRecord.addRecord(record);			
		} else {
			peerCurrentMovementsRecord.addRecord(record);
		}
	}


	public void prepareForNextRound() {
		Debug.Log("Cloning prepared for next round");
		// Host is appended before peer every round, which keeps list indexes the same on both
		// peers.
		cloneRecords.Add(hostCurrentMovementsRecord);
		cloneRecords.Add(peerCurrentMovementsRecord);
		foreach(UnitMovementsRecord rec in cloneRecords) {
			// Every clone, old and new, is marked unspawned so it is spawned again next round.
			rec.isSpawned = false;
		}
		enabled = false;
	}


	protected void FixedUpdate() {
		for(int i = 0; i < cloneRecords.Count; i++) {
			processRecordingUpdate(i);
		}
	}


	protected void processRecordingUpdate(int recordingIndex) {
		UnitMovementsRecord record = cloneRecords[recordingIndex];
		if(!record.isSpawned) {
			// Only the authority sends, and it checks again on each step while the recording is
			// still unspawned.
			if(hasAuthority() && record.getSpawnTime() <= GameTimeController.instance.getCurrentRoundTime()) {
				sendNetworkBehaviourMessage(
					getBehaviourMessageBuilder((byte)NetworkMessageType.SpawnClone)
					.addShorts((short)recordingIndex),
					true, true);
			}
			return;
		}

		// Plays every entry whose time has come, so several entries can run in one step if round
		// time jumped ahead.
		while(!record.ended && record.getCurrentRecord().getTime() <= GameTimeController.instance.getCurrentRoundTime()) {
			record.executeRecord();
		}
	}


	protected void spawnClone(UnitMovementsRecord recording) {
		// A clone recorded by the other side is spawned mirrored.
		bool reversed = recording.Host == ConnectionController.getInstance().isHost() ? false : true;
		GameObject cloneObject = UnitsSettings.getUnit(recording.getUnitId()).MultiplayerSpawnClone(recording.getSpawnPosition(), reversed);
		recording.prepareRecording(cloneObject.GetComponent<CloneController>());
	}


	public static void clearCloningState() {
		cloneRecords = new List<UnitMovementsRecord>();
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {		
		NetworkMessageType action = (NetworkMessageType)message.Category;

		switch(action) {
			case NetworkMessageType.SpawnClone:
				spawnClone(cloneRecords[message.getNextShort()]);
				break;	
		}
	}

	public List<int> getClonesUsed() {
		List<int> clonesUsed = new List<int>();
		foreach (UnitMovementsRecord record in cloneRecords) {
			clonesUsed.Add(record.getUnitId());
		}
		return clonesUsed;
	}
}
