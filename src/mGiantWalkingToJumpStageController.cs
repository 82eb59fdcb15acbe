/*
 * Boss stage that walks along x at constant speed toward jumpPosition, stops exactly there and
 * ends the stage.
 */
using UnityEngine;
public class mGiantWalkingToJumpStageController : mBossStageController {

	[SerializeField]
	private float jumpPosition;

	[SerializeField]
	private float speed;

	private bool walkingRight;
	

	public override void startStage() {
		enabled = true;
		walkingRight = isDirectionRight();
		GetComponent<UnitRotator>().setFacingRight(walkingRight, 1);
		animator.SetBool("running", true);
	}

	private bool isDirectionRight() {
		float distance = transform.position.x - jumpPosition;
		// Standing exactly at jumpPosition counts as right, and the first moveRight step then
		// reaches it and ends the stage at once.
		if(distance > 0) {
			return false;
		}
		return true;
	}

	protected void FixedUpdate() {
		if(walkingRight) {
			moveRight();
		} else {
			moveLeft();
		}
	}

	private void moveRight() {
		// Moves speed times the fixed step each step: speed 4 at 0.02 s moves 0.08. z is forced to
		// 0.
		transform.position = new Vector3(transform.position.x + Time.fixedDeltaTime * speed, transform.position.y, 0);
		if(transform.position.x >= jumpPosition) {
			// Clamps to jumpPosition so overshoot never carries into the next stage.
			transform.position = new Vector3(jumpPosition, transform.position.y, 0);
			stopStage();
		}
	}

	private void moveLeft() {
		transform.position = new Vector3(transform.position.x - Time.fixedDeltaTime * speed, transform.position.y, 0);
		if(transform.position.x <= jumpPosition) {
			transform.position = new Vector3(jumpPosition, transform.position.y, 0);
			stopStage();
		}
	}


	protected override void stopStage() {
		animator.SetBool("running", false);
		enabled = false;		
		base.stopStage();
	}
}
