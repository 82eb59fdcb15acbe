/*
 * Holds one unit's recording for a round: spawn data, a time-ordered list of entries and a
 * playback cursor. prepareRecording binds a spawned clone and resets the cursor. executeRecord
 * then applies one entry per call and marks the record ended at the list's end or when the clone
 * is dead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class UnitMovementsRecord
{
    /// <summary>
    /// Playback state is not serialized, so a loaded record starts unspawned at entry 0.
    /// </summary>
    [System.NonSerialized]
    protected CloneController clone;
    [System.NonSerialized]
    public bool isSpawned = false;
    [System.NonSerialized]
    public bool ended = false;

    [System.NonSerialized]
    protected int currentRecordPosition;
    protected List<UnitRecord> records;

    private int unitId;
    private float spawnTime;

	private float spawnX;
	private float spawnY;

    public UnitMovementsRecord(int unitId, float spawnTime, Vector3 spawnPosition, bool host = true)
    {
        // Starts with room for 2048 entries to limit regrowth while recording.
        records = new List<UnitRecord>(2048);
        this.unitId = unitId;
        this.Host = host;
        this.spawnTime = spawnTime;
		this.spawnX = spawnPosition.x;
		// Only x and y are kept; z comes back as 0.
		this.spawnY = spawnPosition.y;
    }

    public bool Host
    {
        get;
        private set;
    }

    public virtual void prepareRecording(CloneController clone)
    {
        currentRecordPosition = 0;
        this.clone = clone;
        this.isSpawned = true;
        this.ended = false;
    }

    public virtual UnitRecord getCurrentRecord()
    {
        // Throws if the cursor is past the end, so callers check ended first.
        return records[currentRecordPosition];
    }

    public virtual void executeRecord()
    {
        // A dead clone ends playback without applying the entry.
        if (clone.IsDead)
        {
            ended = true;
            return;
        }
        getCurrentRecord().applyRecord(clone);
        currentRecordPosition++;
        if (currentRecordPosition >= records.Count)
        {
            this.ended = true;
        }
    }

    public virtual void addRecord(UnitRecord record)
    {
        records.Add(record);
    }

    public float getSpawnTime()
    {
        return spawnTime;
    }

    public int getUnitId()
    {
        return unitId;
    }

    public void setUnitId(int id)
    {
        this.unitId = id;
    }

	public Vector3 getSpawnPosition()
	{
		return new Vector3(spawnX, spawnY, 0);
	}

    public override string ToString()
    {
        return "UnitRecording: records count- " + records.Count + "unitId- " + unitId + "spawnTime- " + spawnTime;
    }
}
