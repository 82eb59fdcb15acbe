/*
 * Records a facing direction together with the priority it was set with. Replay passes both to the
 * clone's rotator; the priority defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class UnitRotatorRecord : UnitRecord
{
	private bool facingRight;
    private short priority;

    public UnitRotatorRecord(float time, bool facingRight, short priority = 1) : base(time)
    {
		this.facingRight = facingRight;
        this.priority = priority;
    }

    public override void applyRecord(CloneController clone)
    {
        clone.getRotator().setFacingRight(facingRight, priority);
    }
}
