/*
 * The same run, jump and stop-on-target behaviour as EnemyAttackerMovement, but set from inspector
 * fields. It has no jump animation, no stopped flag and no seeker gating. Start jumps once and
 * begins running. FixedUpdate holds speed, jumps at spots in order and disables the component at
 * the destination. newTarget halts it until the target is null or inactive.
 */
using UnityEngine;

public class SpawnedAttackerMovement : MonoBehaviour , NewShootTargetListener, Dieable{
    [SerializeField]
    protected float destination;
    [SerializeField]
    private float speed;
    [SerializeField]
    protected Rigidbody2D body;
    [SerializeField]
    private float initialJumpSpeed;
    [SerializeField]
    private float jumpSpeed;
    Animator animator;
    UnitRotator rotator;
    bool running;
    bool runningRight;
    ShootableTarget shootTarget;
    bool stoppedByTarget;
    [SerializeField]
    private float[] jumpSpots;
    private int currentJumpSpot = 0;

    // Use this for initialization
    void Start () {
        // Direction is fixed here and never recomputed.
        runningRight = transform.position.x < destination;
        animator = GetComponent<Animator>();
        rotator = GetComponent<UnitRotator>();
        // setRunning(true) uses the animator and rotator, so they must be fetched first.
        setRunning(true);
        jump(initialJumpSpeed);
    }
	
	void FixedUpdate () {
        if (running) {
            setRunning();
            checkForJump();
        } else if(stoppedByTarget) {
            if(shootTarget == null || !shootTarget.isActiveTarget()) {
                stoppedByTarget = false;
                setRunning(true);
            }
        }
	}

    private void setRunning() {
        // Leaves velocity alone when it is already ±speed, keeping vertical speed for gravity.
        if (body.velocity.x != speed) {
            if (body.velocity.x != -speed) {
                body.velocity = new Vector2(runningRight ? speed : -speed, body.velocity.y);
            }
        }
        //check if reached destination
        if (runningRight != transform.position.x < destination) {
            // Having passed destination, the unit stops and disables itself.
            setRunning(false);
            enabled = false;
        }
    }

    private void checkForJump() {
        if (currentJumpSpot < jumpSpots.Length) {
            // With a spot at 3, it jumps once x >= 3 when moving right, or once x < 3 when moving
            // left. Spots are checked in travel order.
            if (jumpSpots[currentJumpSpot] <= transform.position.x == runningRight) {
                jump(jumpSpeed);
                currentJumpSpot++;
            }
        }
    }

    protected void setRunning(bool on) {
        // Does nothing when already in that state or when disabled, so it cannot restart after
        // dying or arriving.
        if (running == on || !enabled) {
            return;
        }
        running = on;
        animator.SetBool("running", on);
        if (!on) {
            body.velocity = new Vector2(0, body.velocity.y);
        } else {
            rotator.setFacingRight(transform.position.x < destination);
        }
    }

    public void newTarget(ShootableTarget target) {
        this.shootTarget = target;
        if (!stoppedByTarget) {
            setRunning(false);
            this.stoppedByTarget = true;
        }
    }

    /// <summary>
    /// Sets only vertical velocity, with no ground check.
    /// </summary>
    protected void jump(float jSpeed) {
        body.velocity = new Vector2(body.velocity.x, jSpeed);
    }

    public void onDie(bool showAnimation=true) {
        setRunning(false);
        this.enabled = false;
    }

    public void onDieFinal() {}
}
