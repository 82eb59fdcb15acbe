/*
 * Records an animator bool change as a numeric code plus value. Replay maps the code to the
 * parameter name on the clone.
 */
using UnityEngine;

[System.Serializable]
public class UnitBoolAnimationRecord : UnitRecord
{
    /// <summary>
    /// UnitRecorder's enum reuses these codes, and the trigger record class has its own overlapping
    /// numbers.
    /// </summary>
    public const short DEAD = 0;
    public const short RUNNING = 1;
    public const short JUMPING = 2;
    public const short SHOOTING = 3;
    public const short SHOOTINGTWO = 4;
    public const short ONGROUND = 5;
    public const short SECONDWEAPON = 6;

	private short animation;
	private bool on;

    public UnitBoolAnimationRecord(float time, short animation, bool on) : base(time)
    {
		this.animation = animation;
		this.on = on;
    }

    public override void applyRecord(CloneController clone)
    {
		// Unknown codes do nothing.
		switch (animation) {
		case RUNNING:
			clone.setAnimBool("running", on);
			break;
		case JUMPING:
			clone.setAnimBool("jumping", on);
			break;
		case SHOOTING:
			clone.setAnimBool("shooting", on);
			break;
                case DEAD:
			// DEAD kills the clone and ignores the bool value.
			clone.die();
			break;
            case SHOOTINGTWO:
			clone.setAnimBool("shooting2", on);
			break;
            case ONGROUND:
			clone.setAnimBool("onground", on);
			break;
            case SECONDWEAPON:
			clone.setAnimBool("secondWeapon", on);
			break;
		}
    }
}
