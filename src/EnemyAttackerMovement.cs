/*
 * Runs an enemy toward a destination x at a fixed speed, jumps at listed x positions, halts when a
 * target appears and resumes once that target is inactive. init is called by EnemyAttacker and
 * disables the seeker. FixedUpdate re-enables the seeker after the unit crosses
 * startSeekingEnemyPosition, and the seeker then calls newTarget. Reaching the destination or
 * dying disables this component.
 */
using UnityEngine;
public class EnemyAttackerMovement : MonoBehaviour, NewShootTargetListener, Dieable {
    private Rigidbody2D body;
    private float speed;
    private float[] jumpSpots;
    private float destination;
    private float jumpSpeed;
    private float gravityScale;
    private UnitRotator rotator;
    private Animator animator;
    private ShootableTarget shootTarget;
    private bool stopped = false;
    private bool stoppedByTarget = false;
    private bool running = false;
    private bool jumping = false;
    private bool runningRight;
    private float startSeekingEnemyPosition;
    private bool seekingEnemy = false;

    private int currentJumpSpot = 0;

    private void Awake() {
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        rotator = GetComponent<UnitRotator>();
    }

    /// <summary>
    /// The half-strength jump gives the spawn a small hop. Facing is set inside setRunningAnim from
    /// the position compared with destination, not from runningRight.
    /// </summary>
    private void Start() {
        setRunningAnim(true);
        body.bodyType = RigidbodyType2D.Dynamic;
        body.gravityScale = gravityScale;
        jump(jumpSpeed/2);
        runningRight = transform.position.x < destination;
    }

    private void FixedUpdate() {
        if(jumping) {
            checkJump();
        }
        if(running) {
            setRunning();
            checkForJump();
        } else if(stoppedByTarget) {
            if(shootTarget == null || !shootTarget.isActiveTarget()) {
                stoppedByTarget = false;
                setRunningAnim(true);
            }
        }
        if(!seekingEnemy) {
            // Example with threshold 5: moving right it fires when x > 5, and moving left it fires
            // when x <= 5, because false == false is true.
            if(runningRight == transform.position.x > startSeekingEnemyPosition) {
                seekingEnemy = true;
                GetComponent<EnemyTargetSeeker>().enabled = true;
            }
        }
    }

    public void init(float speed, float[] jumpSpots,float destination,float jumpSpeed,float gravityScale, float startSeekingEnemyPosition) {
        this.speed = speed;
        this.jumpSpots = jumpSpots;
        this.destination = destination;
        this.jumpSpeed = jumpSpeed;
        this.gravityScale = gravityScale;
        this.startSeekingEnemyPosition = startSeekingEnemyPosition;
        // The seeker stays off until the unit passes startSeekingEnemyPosition.
        GetComponent<EnemyTargetSeeker>().enabled = false;
    }

    public void newTarget(ShootableTarget target) {
        this.shootTarget = target;
        // Only the first target stops the unit. Later targets just replace shootTarget until the
        // stop is lifted.
        if(!stoppedByTarget) {
            setRunningAnim(false);
            this.stoppedByTarget = true;
        }
    }

    private void checkForJump() {
        if(currentJumpSpot < jumpSpots.Length) {
            // Example with a spot at 3: moving right it jumps once x >= 3, moving left once x < 3.
            // Only the current index is checked, so spots must be listed in travel order.
            if(jumpSpots[currentJumpSpot] <= transform.position.x == runningRight) {
                jump(jumpSpeed);
                currentJumpSpot++;
            }
        }
    }

    private void setRunning() {
        if(stopped) {
            // stopMoving freezes only horizontal speed. The running state and its animation stay
            // on.
            if(body.velocity.x != 0) {
                body.velocity = new Vector2(0,body.velocity.y);
            }
            return;
        }
        // Velocity is rewritten only when it is not already ±speed, and vertical speed is kept so
        // gravity and jumps carry on.
        if (body.velocity.x != speed) {
            if (body.velocity.x != -speed) {
                body.velocity = new Vector2(runningRight ? speed: -speed, body.velocity.y);
            }
        }
        //check if reached destination
        if (runningRight != transform.position.x < destination){
            // Once the unit is on the other side of destination, the comparison flips. Disabling
            // the component then stops FixedUpdate.
            setRunningAnim(false);
            enabled = false;
        }
    }
    private void checkJump() {
        // A vertical speed of exactly zero is taken as landed.
        if(body.velocity.y == 0) {
            animator.SetBool("jumping",false);
            jumping = false;
        }
    }

    protected void jump(float jSpeed) {
        animator.SetBool("jumping",true);
        jumping = true;
        body.velocity = new Vector2(body.velocity.x,jSpeed);
    }

    protected void setRunningAnim(bool on) {
        // Repeated calls do nothing. A disabled component cannot start running again after it dies
        // or arrives.
        if(running == on || !enabled) {
            return;
        }
        running = on;
        animator.SetBool("running",on);
        if(!on) {
            body.velocity = new Vector2(0,body.velocity.y);
        } else {
            rotator.setFacingRight(transform.position.x < destination);
        }
    }

    public void startMoving() {
        stopped = false;
    }

    public void stopMoving() {
        stopped = true;
    }

    public void onDie(bool showAnimation=true) {
        setRunningAnim(false);
        this.enabled = false;
    }

    public void onDieFinal() {}

}
