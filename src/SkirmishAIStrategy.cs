/*
 * Holds one scripted plan for MultiplayerCharacterAI: signed run distances, jump spots measured
 * from the start of each segment, delays between special abilities, and start delays for running
 * and shooting. The properties return the arrays themselves, so changes made to them alter the
 * shared asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AI", menuName = "Skirmish/AI Strategy")]
public class SkirmishAIStrategy : ScriptableObject {
	[SerializeField]
	private float[] runDistances;
	[SerializeField]
	private float runTimeout;
	[SerializeField]
	private float[] jumpSpots;
	[SerializeField]
	private float[] speciableTimes;
	[SerializeField]
	private float shootTimeout;
	
	/// <summary>
	/// TravelDistances exposes the runDistances field.
	/// </summary>
	public float[] TravelDistances{
		get{return runDistances;}
	}
	
	public float[] JumpSpots{
		get{return jumpSpots;}
	}
	
	public float ShootTimeout{
		get{return shootTimeout;}
	}

    public float RunTimeout
    {
        get { return runTimeout; }
    }

    public float[] SpeciableTimes
    {
        get { return speciableTimes; }
    }
}
