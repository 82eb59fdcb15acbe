/*
 * Records a minimal turn priority. Replay sets it on the clone's rotator through getRotator.
 */
using UnityEngine;

[System.Serializable]
public class UnitRotatorMinPriorityRecord : UnitRecord
{
    private short priority;

    public UnitRotatorMinPriorityRecord(float time, short priority) : base(time)
    {
        this.priority = priority;
    }

    public override void applyRecord(CloneController clone)
    {
        clone.getRotator().setMinimalTurnPriority(priority);
    }
}
