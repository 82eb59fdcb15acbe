/*
 * Base of every recorded entry: a round time plus an applyRecord step that replays it on a clone.
 */
using UnityEngine;

[System.Serializable]
public abstract class UnitRecord
{
	
	private float time;
	
	public abstract void applyRecord(CloneController clone);
	
	protected UnitRecord(float time)
	{
		this.time = time;
	}
	
    public float getTime()
    {
        return time;
    }
}
