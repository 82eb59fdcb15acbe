/*
 * Records the player's actions each round and replays earlier rounds as clones. createRecording or
 * addRecording sets the current record, recorders append to it, and prepareForNextRound files it
 * with the previous ones, marks all as unspawned and disables the manager until RoundStart. While
 * enabled, FixedUpdate spawns each clone once round time reaches its spawn time, then applies
 * every entry whose time has come.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CloningManager : MonoBehaviour, MissionController
{
    //main class that takes records of clones and spawns them

    private static CloningManager instance;
    public static CloningManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Falls back to a scene search when accessed before MissionAwake has set the
                // instance.
                instance = (CloningManager)GameObject.FindObjectOfType(typeof(CloningManager));
            }

            return instance;
        }
    }

    protected UnitMovementsRecord currentMovementsRecord = null;

    protected List<UnitMovementsRecord> cloneRecords = new List<UnitMovementsRecord>();

    public virtual void MissionAwake()
    {
        instance = this;
    }

    public virtual void RoundStart()
    {
        this.enabled = true;
    }

    public void createRecording(int unitId, Vector3 position)
    {
        // The spawn time is the current round time, so the clone appears at the same moment in
        // later rounds.
        currentMovementsRecord = new UnitMovementsRecord(unitId, GameTimeController.instance.getCurrentRoundTime(), position);
    }

    
    public void addRecording(UnitMovementsRecord recording)
    {
        currentMovementsRecord = recording;
    }

    /// <summary>
    /// Returns clones count
    /// </summary>
    /// <returns></returns>
    public int getCloneCount()
    {
        return cloneRecords.Count;
    }


    public void addRecordToCurrent(UnitRecord record)
    {
        // Needs a current record from createRecording or addRecording.
        currentMovementsRecord.addRecord(record);
    }

    public void prepareForNextRound()
    {
        // The current record is added each round, so after N rounds there are N clones.
        cloneRecords.Add(currentMovementsRecord);

        foreach (UnitMovementsRecord record in cloneRecords)
        {
            record.isSpawned = false;
        }

        // Stays disabled, so no replay runs, until RoundStart.
        this.enabled = false;
    }

    protected void FixedUpdate()
    {
        for (int i = 0; i < cloneRecords.Count; i++)
        {
            processRecordingUpdate(i);
        }
    }

    protected void processRecordingUpdate(int recordingIndex)
    {
        UnitMovementsRecord record = cloneRecords[recordingIndex];

        if (!record.isSpawned)
        {
            if (record.getSpawnTime() <= GameTimeController.instance.getCurrentRoundTime())
            {
                spawnClone(cloneRecords[recordingIndex]);
            }

            // Playback starts on the step after spawning.
            return;
        }
        
        // Catches up in one step: entries at 1.00, 1.02 and 1.04 with round time 1.05 all run now.
        while (!record.ended && record.getCurrentRecord().getTime() <= GameTimeController.instance.getCurrentRoundTime())
        {
            record.executeRecord();
        }
    }

    protected void spawnClone(UnitMovementsRecord recording)
    {
        GameObject clone = UnitsSettings.getUnit(recording.getUnitId()).spawnClone(recording.getSpawnPosition());
		// The spawned object must carry a CloneController. The record resets its cursor and marks
		// itself spawned.
		recording.prepareRecording(clone.GetComponent<CloneController>());
    }

    public List<int> getClonesUsed()
    {
        // Gives one id per record, in order and with repeats.
        List<int> list = new List<int>();

        foreach (UnitMovementsRecord record in cloneRecords)
        {
            list.Add(record.getUnitId());
        }
        return list;
    }

    public List<UnitMovementsRecord> getCloneRecords()
    {
        // Returns the live list, so changes to it affect playback.
        return this.cloneRecords;
    }

    public void setCloneRecords(List<UnitMovementsRecord> cloneRecords)
    {
        this.cloneRecords = cloneRecords;
    }

    #region Interface

    public void RoundAwake()
    {
    }




    #endregion

}
