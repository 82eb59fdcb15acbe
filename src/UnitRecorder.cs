/*
 * Records the player's actions for later replay. At Start it opens the current recording with the
 * unit's id and position. Each reported action is then stamped with the round time and handed to
 * CloningManager. FixedUpdate adds a position entry whenever x or y has changed since the last
 * one.
 */
using UnityEngine;

// Attach this as script to you Player Unit and you probably
// doens't have to be worring about this ever because its fully implemented
// this behaviour.
[DisallowMultipleComponent]
public class UnitRecorder : mNetworkBehaviour
{
    protected virtual void Start()
    {
        // Needs a PlayerCharacter on this object and a CloningManager in the scene.
        CloningManager.Instance.createRecording(GetComponent<PlayerCharacter>().getUnitId(), new Vector3(transform.position.x, transform.position.y, 0));
    }

    public void endOfRecord()
    {
        // Only stops position sampling; explicit addRecord calls still go through.
        this.enabled = false;
    }

    public virtual void addRecord(UnitRecord record)
    {
        CloningManager.Instance.addRecordToCurrent(record);
    }

	public virtual void recordBoolAnimation(short animId, bool on)
	{
		addRecord(new UnitBoolAnimationRecord(GameTimeController.instance.getCurrentRoundTime(), animId, on));
	}

	public virtual void recordTriggerAnimation(short animId)
	{
		addRecord(new UnitTriggerAnimationRecord(GameTimeController.instance.getCurrentRoundTime(), animId));
	}

	public virtual void recordFloatAnimation(short animId, float value)
	{
		addRecord(new UnitFloatAnimationRecord(GameTimeController.instance.getCurrentRoundTime(), animId, value));
	}

	public virtual void recordRotatorState(bool facingRight)
	{
		// Without an explicit priority, the facing is recorded with priority 1.
		addRecord(new UnitRotatorRecord(GameTimeController.instance.getCurrentRoundTime(), facingRight, 1));
	}

    public virtual void recordRotatorState(bool facingRight, short priority)
    {
        addRecord(new UnitRotatorRecord(GameTimeController.instance.getCurrentRoundTime(), facingRight, priority));
    }

	public virtual void recordSpecialAbility()
	{
		addRecord(new SpecialAbilityRecord(GameTimeController.instance.getCurrentRoundTime()));
	}


	/// <summary>
	/// Starts far from any likely position, so the first step records the start point; z is 0.
	/// </summary>
	private Vector3 lastPosition = new Vector2(-99999f, -999799f);

    protected virtual void FixedUpdate()
    {
        doPositionRecord();
    }

    private void doPositionRecord()
    {
        // Only x and y are compared, so z movement is never recorded.
        if (lastPosition.x == transform.position.x && lastPosition.y == transform.position.y)
            return;

        lastPosition = transform.position;

        addRecord(new UnitPositionRecord(GameTimeController.instance.getCurrentRoundTime(), transform.position.x, transform.position.y));
    }

    /// <summary>
    /// The names map to codes from three record classes, so values can coincide:
    /// SHOOTING_ALTERNATIVE and JUMPING_2 are both 4.
    /// </summary>
    public enum unitAnimationVariable { SHOOTING = UnitBoolAnimationRecord.SHOOTING, SHOOTING_ALTERNATIVE = UnitBoolAnimationRecord.SHOOTINGTWO, ON_GROUND = UnitBoolAnimationRecord.ONGROUND, AIMING_ANGLE = UnitFloatAnimationRecord.AIMING, PROPULSION = UnitFloatAnimationRecord.PROPULSION, JUMPING_2 = UnitTriggerAnimationRecord.JUMPING }
    public enum unitPartID { HELICOPTER_GUN = 0 }
}
