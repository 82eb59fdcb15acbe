/*
 * Stores a time-stamped gun angle. Applying it casts the clone to JuggernautCloneController and
 * sets that clone's gun rotation.
 */
using UnityEngine;

[System.Serializable]
public class JuggernautGunRotationRecord : UnitRecord {

    private float rotation;

    public JuggernautGunRotationRecord(float time, float rotation) : base(time) {
        this.rotation = rotation;
    }

    public override void applyRecord(CloneController clone) {
        ((JuggernautCloneController)clone).setJuggernautGunRotation(rotation);
    }
}
