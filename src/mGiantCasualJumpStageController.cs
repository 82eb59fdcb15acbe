/*
 * Boss stage that jumps toward each x of jumpIdealDestinations in turn. startStage picks the
 * target and the speed, but the jump itself waits for jumpUp from the boss controller. Once the
 * boss passes the computed x, horizontal motion stops, and one second later the stage ends with
 * the body made static.
 */
using UnityEngine;

public class mGiantCasualJumpStageController : mBossStageController, Jumpable {

	[SerializeField]
	private float[] jumpIdealDestinations;

	[SerializeField]
	private float jumpSpeed;

	[SerializeField]
	private float maxForwardSpeed;

	[SerializeField]
	private float maxJumpDistance;

	
	private Rigidbody2D body;
    private bool jumped = false;
    private bool atXPosition = false;

	private bool jumpingRight;
	private float forwardSpeed;
	private float destination;

	/// <summary>
	/// Starts at -1 so the first selectDestination picks index 0.
	/// </summary>
	int currentDestination = -1;
	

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
        // Passing the x ends the flight rather than matching it exactly, since movement comes in
        // discrete steps.
        if(jumpingRight && transform.position.x >= destination || !jumpingRight && transform.position.x <= destination) {
            atXPosition = true;
            body.velocity = new Vector2(0, body.velocity.y);
            animator.SetBool("jumping", false);
			((mGiantBossController) bossController).performJumpStomp();
            Invoke("stopStage", 1f);
        }
    }

	public override void startStage() {
		enabled = true;
		jumped = false;
		atXPosition = false;
		body.bodyType = RigidbodyType2D.Dynamic;
		selectDestination();
		calculateJump();
		GetComponent<UnitRotator>().setFacingRight(jumpingRight, 1);
		animator.SetBool("jumping", true);
	}


	void calculateJump() {
		float distance = jumpIdealDestinations[currentDestination] - transform.position.x;
		if(Mathf.Abs(distance) < 0.2f) {
			// A near-zero jump is pushed to the right: 0.1 becomes 0.5 and -0.1 becomes 0.3, so
			// the boss always moves.
			distance += 0.4f;
		}

		jumpingRight = distance > 0;

		distance = Mathf.Abs(distance);
		if(distance > maxJumpDistance) {
			distance = maxJumpDistance;
		}

		// Speed scales with distance up to the cap. Example: maxJumpDistance 10, maxForwardSpeed
		// 6, x 3 and ideal 15 give distance 12, clamped to 10, so speed is 6 and destination is
		// 13; ideal 8 gives speed 3 and destination 8.
		forwardSpeed = maxForwardSpeed * (distance / maxJumpDistance);
		destination = transform.position.x + (jumpingRight ? distance : -distance);
	}


	void selectDestination() {
		++currentDestination;
		if(currentDestination == jumpIdealDestinations.Length) {
			currentDestination = 0;
		}
	}


	protected override void stopStage() {
		enabled = false;
		body.bodyType = RigidbodyType2D.Static;
		base.stopStage();
	}


	public void jumpUp(bool on) {
		if(on) {
			doJump();
		}
	}
}
