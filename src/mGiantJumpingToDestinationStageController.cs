/*
 * Boss stage that jumps in a fixed direction at fixed speeds until it passes desiredPosition.x,
 * then snaps to that x. It launches only when jumpUp arrives. One second after reaching the x, it
 * turns to desiredDirectionRight, makes the body static and hands over to the next stage.
 */
using UnityEngine;

public class mGiantJumpingToDestinationStageController : mBossStageController, Jumpable {

	[SerializeField]
	private float jumpSpeed;

	[SerializeField]
	private float forwardSpeed;

	[SerializeField]
	private bool jumpingRight;

	[SerializeField]
	private bool desiredDirectionRight;

	[SerializeField]
	private Vector2 desiredPosition;

	
	private Rigidbody2D body;
    private bool jumped = false;
    private bool atXPosition = false;


	protected override void Awake() {
		base.Awake();
		body = GetComponent<Rigidbody2D>();
	}
	
    private void doJump() {

		if(jumpingRight) {
        	body.velocity = new Vector2(forwardSpeed, jumpSpeed);   
		} else {
			body.velocity = new Vector2(-forwardSpeed, jumpSpeed);
        }
        jumped = true;       
    }


	protected void FixedUpdate() {
		if(jumped && !atXPosition) {
			checkXDestination();
		}   
	}


	void checkXDestination() {
        if(jumpingRight && transform.position.x >= desiredPosition.x || !jumpingRight && transform.position.x <= desiredPosition.x) {
			// Removes the overshoot from the last step; z becomes 0 and only the x of
			// desiredPosition is used.
			transform.position = new Vector3(desiredPosition.x, transform.position.y);
            atXPosition = true;
            body.velocity = new Vector2(0, body.velocity.y);
            animator.SetBool("jumping", false);
			((mGiantBossController) bossController).performJumpStomp();
            Invoke("stopStage", 1f);
        }
    }


	public override void startStage() {
		enabled = true;
		// The body must be dynamic for the jump velocity to move it; stopStage makes it static
		// again.
		body.bodyType = RigidbodyType2D.Dynamic;
		GetComponent<UnitRotator>().setFacingRight(jumpingRight, 1);
		animator.SetBool("jumping", true);
		jumped = false;
		atXPosition = false;
	}


	protected override void stopStage() {
		enabled = false;
		body.bodyType = RigidbodyType2D.Static;
		GetComponent<UnitRotator>().setFacingRight(desiredDirectionRight, 1);
		base.stopStage();
	}
	

	public void jumpUp(bool on) {
		if(on) {
			doJump();
		}
	}
	
}
