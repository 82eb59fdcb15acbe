/*
 * Giant boss that adds camera shakes and a jump trigger, which it passes on to its stage
 * components.
 */
using UnityEngine;

public class mGiantBossController : mBossController {

	[SerializeField]
	private float stompShakePower;

	[SerializeField]
	private float jumpShakePower = 0.35f;

	[SerializeField]
	private float deathShakePower;

	[SerializeField]
	private float floorHeight;


	Jumpable[] jumpCallReceivers;


	protected override void Awake() {
		base.Awake();
		jumpCallReceivers = GetComponents<Jumpable>();
	}


	public void performJump() {
		foreach(Jumpable j in jumpCallReceivers) {
			// Only enabled stages react; stages enable themselves in startStage and disable
			// themselves in stopStage, so the active stage receives the jump.
			if(((MonoBehaviour) j).enabled == true) {
				j.jumpUp(true);
			}
		}
	}


	public void performStomp() {
		CameraController.instance.cameraShake(stompShakePower, this.transform.position, 0.75f);
	}


	public void performJumpStomp() {
	}


	void performDeathShake() {
		CameraController.instance.cameraShake(deathShakePower, this.transform.position, 1f);
	}


	public void startMoving() {

	}


	public void stopMoving() {

	}


	public override void onDie(bool showAnimation = true) {
		base.onDie(true);
		// Invoke finds the method by its name, so renaming performDeathShake stops the shake
		// without any error.
		Invoke("performDeathShake", 0.4f);		
	}
}
