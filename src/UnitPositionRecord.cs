/*
 * Records an x and y position. Replay moves the clone there, which also sets its reported
 * velocity.
 */
using UnityEngine;

[System.Serializable]
public class UnitPositionRecord : UnitRecord
{
    private float x;
    private float y;

    public UnitPositionRecord(float time, float x, float y) : base(time)
    {
        this.x = x;
        this.y = y;
    }

    public override void applyRecord(CloneController clone)
    {
		clone.updatePosition(x, y);
    }
}
