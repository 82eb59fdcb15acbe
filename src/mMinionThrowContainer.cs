/*
 * Carries a minion instance as a frozen child, runs it to queue positions, throws it, and on
 * landing hands control to the minion. Start creates the child with every behaviour off except
 * BoxCollider2D and Animator, and with its health counting paused. goToPosition starts a run after
 * a delay, and throwMinion launches the body. FixedUpdate watches for the landing, which enables
 * the minion and shuts this container down.
 */
using UnityEngine;

public class mMinionThrowContainer : MonoBehaviour {

	[SerializeField]
	private GameObject minionPrefab;

	private GameObject carriedMinion;

	[SerializeField]
	private Vector2 throwSpeed;

	private Rigidbody2D body;

	[SerializeField]
	private float runSpeed;

	private bool thrown;
	private float currentDestination;
	private bool running;
	private bool runningRight;
	
	[SerializeField]
	private float landingYPosition = 4;
	

	private void Awake() {
		body = GetComponent<Rigidbody2D>();
	}


	private void Start() {
		spawnMinion();
		disableMinion();
	}


	private void spawnMinion() {
		carriedMinion = Instantiate(minionPrefab);
		carriedMinion.transform.SetParent(transform);
		carriedMinion.transform.localPosition = new Vector3(0, 0, 0);
		carriedMinion.transform.localRotation = Quaternion.Euler(0, 0, 0);
		// The minion faces the direction it will be thrown.
		carriedMinion.GetComponent<UnitRotator>().setFacingRight(throwSpeed.x > 0, 1);
	}


	private void disableMinion() {
		foreach(var component in carriedMinion.GetComponents<Behaviour>()) {
			// Types must match exactly, so subclasses of these two types are still disabled.
			if(component.GetType() != typeof(BoxCollider2D) && component.GetType() != typeof(Animator)) {
				component.enabled = false;
			}
		}

		foreach(var counter in carriedMinion.GetComponents<HealthCounter>()) {
			counter.setCounting(false);
		}
	}


	public void goToPosition(float position) {
		// A repeated destination is ignored so the run is not scheduled a second time.
		if(position == currentDestination) {
			return;
		}
		currentDestination = position;
		if(transform.position.x > currentDestination) {
			runningRight = false;
		} else {
			runningRight = true;
		}
		// The direction is fixed now from the current x, and the run starts one second later
		// through the method name.
		Invoke("startRunning", 1f);
	}


	private void startRunning() {
		running = true;
		carriedMinion.GetComponent<Animator>().SetBool("running", true);
	}


	public void throwMinion() {
		body.velocity = throwSpeed;
		thrown = true;
		carriedMinion.GetComponent<Animator>().SetBool("jumping", true);
	}


	private void FixedUpdate() {
		// Once the container is thrown, queue runs are ignored.
		if(thrown) {
			checkForLanding();
		} else if(running) {
			if(runningRight) {
				moveRight();
			} else {
				moveLeft();
			}
		}
	}


	private void moveRight() {
		transform.position = new Vector3(transform.position.x + Time.fixedDeltaTime * runSpeed, transform.position.y, 0);
		if(transform.position.x >= currentDestination) {
			transform.position = new Vector3(currentDestination, transform.position.y, 0);
			running = false;
			carriedMinion.GetComponent<Animator>().SetBool("running", false);
		}
	}


	private void moveLeft() {
		transform.position = new Vector3(transform.position.x - Time.fixedDeltaTime * runSpeed, transform.position.y, 0);
		if(transform.position.x <= currentDestination) {
			transform.position = new Vector3(currentDestination, transform.position.y, 0);
			running = false;
			carriedMinion.GetComponent<Animator>().SetBool("running", false);
		}
	}


	private void checkForLanding() {
		// Landing means a vertical speed of exactly zero below landingYPosition; the height check
		// keeps a zero speed near the top of the arc from counting.
		if(body.velocity.y == 0) {
			if(transform.position.y < landingYPosition) {
				thrown = false;
				body.velocity = new Vector2(0, 0);
				carriedMinion.GetComponent<Animator>().SetBool("jumping", false);
				enableMinion();
			}
		}
	}


	private void enableMinion() {
		body.bodyType = RigidbodyType2D.Static;
		// Disables every MonoBehaviour on the container, this one included, so FixedUpdate stops
		// after landing.
		foreach(var component in GetComponents<MonoBehaviour>()) {
			component.enabled = false;
		}
		
		foreach(var component in carriedMinion.GetComponents<Behaviour>()) {
			// Turns on every Behaviour of the minion, including the collider and Animator that
			// were left on.
			component.enabled = true;
		}

		foreach(var counter in carriedMinion.GetComponents<HealthCounter>()) {
			counter.setCounting(true);
		}
	}
}
