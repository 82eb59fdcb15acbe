/*
 * Records one use of the special ability. Replaying it calls doSpecialAbility on each Speciable in
 * the clone.
 */
using UnityEngine;

[System.Serializable]
public class SpecialAbilityRecord : UnitRecord
{

    public SpecialAbilityRecord(float time) : base(time)
    {
    }

    public override void applyRecord(CloneController clone)
    {
		// The default search covers only active child objects.
		Speciable[] specs = clone.gameObject.GetComponentsInChildren<Speciable> ();
		for (int i = 0; i < specs.Length; i++)
			specs [i].doSpecialAbility ();
    }
}
