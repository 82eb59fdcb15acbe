/*
 * Records the local z rotation of one movable part. Replay applies it by index to the clone's
 * movablePart array.
 */
using UnityEngine;

[System.Serializable]
public class UnitPartRotationRecord : UnitRecord
{
	private int index;
	private float rotation;

    public UnitPartRotationRecord(float time, int index, float rotation) : base(time)
    {
		this.index = index;
		this.rotation = rotation;
    }

    public override void applyRecord(CloneController clone)
    {
		clone.updateMovingPartRotation(index, rotation);
    }
}
