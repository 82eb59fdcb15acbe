/*
 * Records an animator float value. Replay sets it on the clone as "aimingAngle" or "propulsion",
 * chosen by code.
 */
using UnityEngine;

[System.Serializable]
public class UnitFloatAnimationRecord : UnitRecord
{
	public const short AIMING = 2;
	public const short PROPULSION = 3;

	private short animation;
	private float value;
	
	public UnitFloatAnimationRecord(float time, short animation, float value) : base(time)
	{
		this.animation = animation;
		this.value = value;
	}
	
	public override void applyRecord(CloneController clone)
	{
		// Codes other than the two constants have no effect.
		switch (animation) {
		case AIMING:
			clone.setAnimFloat("aimingAngle", value);
			break;
		case PROPULSION:
			clone.setAnimFloat("propulsion", value);
			break;
		}
	}
}
