/*
 * Lets a clone set its gun child's local z rotation, which JuggernautGunRotationRecord calls when
 * applied.
 */
using UnityEngine;

public class JuggernautCloneController : CloneController {

	[SerializeField]
	private GameObject juggernautGun;

	public void setJuggernautGunRotation(float rotation) {
		this.juggernautGun.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
	}
}
