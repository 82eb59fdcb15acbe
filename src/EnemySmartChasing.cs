/*
 * Moves a physics-driven enemy toward its target along the x axis and deals with height gaps. It
 * jumps when the target stays above it and runs off in one direction when the target stays below.
 * FixedUpdate calls chase only while an active target is set. chase either continues a follow-down
 * run or checks jump and follow-down, then runs toward the target or stops near it. Horizontal
 * speed is written straight into the Rigidbody2D velocity, and timers counted per fixed step delay
 * each height decision.
 */
using UnityEngine;

public class EnemySmartChasing : MonoBehaviour, NewShootTargetListener, Dieable
{
    [Header("X axis chasing:")]
    [SerializeField] float runSpeed = default;
    [SerializeField] float desiredMinXDistance = default;
    [SerializeField] protected float desiredMaxXDistance = default;

    [Header("Y axis chasing:")]
    [SerializeField]
    private float maxDesiredYDistance = 1f;
    [SerializeField]
    private float jumpingStartTimeout = 1f;
    [SerializeField]
    private float followingDownStartTimeout = 1f;
    [SerializeField]
    protected float jumpSpeed = 10f;
    [SerializeField]
    private float jumpCooldown = default;


    [SerializeField]
    private EnemyTargetSeeker seeker = default;


    protected Rigidbody2D body;
    protected ShootableTarget target;
    protected UnitRotator rotator;
    protected Animator animator;

    private bool animatingRun = false;

    /// <summary>
    /// Set once the x gap is at most desiredMinXDistance and cleared only when it exceeds
    /// desiredMaxXDistance, so the two distances form a hysteresis band.
    /// </summary>
    private bool chasedTarget = false;

    /// <summary>
    /// Seconds of following down without getting level with the target before the same target is
    /// assigned again, which retries in the other direction.
    /// </summary>
    private const float FOLLOW_DOWN_TIMEOUT = 8f;

    private float lastJumpTime;

    private float followingDownTime;
    private float targetUnderTime;
    private bool followingDown = false;
    /// <summary>
    /// Direction to run while following down. It is sampled when the target first drops below the
    /// unit and inverted by every newTarget call.
    /// </summary>
    private bool followRight = false;

    private float timeOutOfYDistance;

    /// <summary>
    /// Overwrites the serialized tuning fields, so it must run before these values are read in the
    /// chase logic.
    /// </summary>
    public void Set(float runSp, float minXDistance, float maxXDistance, float maxYDistance,
        float jumStTi, float folDownStTi, float jumpSp, float jumpCool)
    {
        runSpeed = runSp;
        desiredMinXDistance = minXDistance;
        desiredMaxXDistance = maxXDistance;
        maxDesiredYDistance = maxYDistance;
        jumpingStartTimeout = jumStTi;
        followingDownStartTimeout = folDownStTi;
        jumpSpeed = jumpSp;
        jumpCooldown = jumpCool;
    }


    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Dynamic body type lets gravity and the velocity writes below take effect.
        body.bodyType = RigidbodyType2D.Dynamic;
    }

    protected virtual void FixedUpdate()
    {
        if (hasTarget())
        {
            chase();
        }
    }

    protected virtual void chase()
    {
        // A follow-down in progress takes over the whole step until it ends or times out.
        if (followingDown)
        {
            followDown();
            return;
        }

        

        // shouldFollowDown is evaluated only when shouldJump returns false, so its timer does not
        // advance on those steps.
        if (shouldJump())
        {
            if (canJump())
            {
                jump();
            }
        }
        else if(shouldFollowDown())
        {
            followingDownTime = 0;
            followingDown = true;

            // Only the facing changes now. Running in followRight starts on the next step through
            // followDown, while this step still runs the normal approach below.
            rotator.setFacingRight(followRight, 1);
        }

        if (!hasChasedTarget())
        {
            moveToTarget();
        }
        else
        {
            chased();
        }
    }

    protected virtual void chased()
    {
        stopRunning();
        turnToTarget();
    }

    private void moveToTarget()
    {
        // Equal x counts as target on the left.
        if (target.transform.position.x > transform.position.x)
        {
            runRight();
        }
        else
        {
            runLeft();
        }
    }

    protected void stopRunning()
    {
        // Only the x component is cleared, so an ongoing fall or jump keeps its vertical speed.
        if (body.velocity.x != 0)
        {
            body.velocity = new Vector2(0, body.velocity.y);
        }

        if (animatingRun)
        {
            animatingRun = false;
            animator.SetBool("running", false);
        }
    }

    protected void runRight()
    {
        // The velocity is written only when it differs, and the vertical part is kept.
        if (body.velocity.x != runSpeed)
        {
            body.velocity = new Vector2(runSpeed, body.velocity.y);
        }

        if (!animatingRun)
        {
            animatingRun = true;
            animator.SetBool("running", true);
        }
    }

    protected void runLeft()
    {
        if (body.velocity.x != -runSpeed)
        {
            body.velocity = new Vector2(-runSpeed, body.velocity.y);
        }

        if (!animatingRun)
        {
            animatingRun = true;
            animator.SetBool("running", true);
        }
    }


    private void followDown()
    {
        // While falling, horizontal movement stops so the unit drops straight. Otherwise it keeps
        // running in followRight until it starts to fall.
        if (body.velocity.y < -0.0001f)
        {
            stopRunning();
        }
        else if (followRight)
        {
            runRight();
        }
        else
        {
            runLeft();
        }

        // Ends once the unit is no higher than target y + target.height + maxDesiredYDistance. For
        // example, a target at y 0 with height 1 and maxDesiredYDistance 1 ends it at y 2 or
        // lower.
        if (target.transform.position.y + target.height + maxDesiredYDistance >= transform.position.y)
        {
            turnToTarget();
            followingDown = false;
        }
        else
        {
            followingDownTime += Time.fixedDeltaTime;
            if (followingDownTime > FOLLOW_DOWN_TIMEOUT)
            {
                // Assigning the same target again clears followingDown and flips followRight.
                // targetUnderTime stays above its start timeout, so the next shouldFollowDown
                // skips re-sampling the direction and at once restarts following down the opposite
                // way.
                newTarget(target);
            }
        }
    }

    /// <summary>
    /// Hysteresis example: with min 2 and max 5, the unit stops within 2 and starts running again
    /// only after the gap grows beyond 5, turning toward the target when it does.
    /// </summary>
    private bool hasChasedTarget()
    {
        if (!chasedTarget)
        {
            if (Mathf.Abs(target.transform.position.x - transform.position.x) <= desiredMinXDistance)
            {
                chasedTarget = true;

                return true;
            }
        }
        else
        {
            if (Mathf.Abs(target.transform.position.x - transform.position.x) > desiredMaxXDistance)
            {
                turnToTarget();
                chasedTarget = false;

                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    protected virtual void jump()
    {
        // The horizontal velocity is kept, and lastJumpTime feeds the cooldown check in canJump.
        body.velocity = new Vector2(body.velocity.x, jumpSpeed);

        lastJumpTime = Time.timeSinceLevelLoad;

        startJumpingAnim();
        // The jumping animation is cleared after 0.4 s by method name, whether or not the unit has
        // landed.
        Invoke("stopJumpingAnim", 0.4f);
    }

    protected void startJumpingAnim()
    {
        animator.SetBool("jumping", true);
    }

    protected void stopJumpingAnim()
    {
        animator.SetBool("jumping", false);
    }

    protected virtual bool shouldJump()
    {
        // Counts only consecutive steps where the target sits more than its height plus
        // maxDesiredYDistance above the unit. Any step back in range resets the count, so with a
        // timeout of 1 and 0.02 s steps about 50 steps must pass. The timer is not reset by a
        // jump, so canJump alone spaces out repeated jumps.
        if (target.transform.position.y - target.height - maxDesiredYDistance > transform.position.y)
        {
            timeOutOfYDistance += Time.fixedDeltaTime;
            if (timeOutOfYDistance > jumpingStartTimeout)
            {
                return true;
            }
        }
        else
        {
            timeOutOfYDistance = 0;
        }

        return false;
    }

    private bool shouldFollowDown()
    {
        if (target.transform.position.y + target.height + maxDesiredYDistance < transform.position.y)
        {
            // targetUnderTime is zero only on the first step of a below-stretch, so the direction
            // is sampled once per stretch.
            if(targetUnderTime == 0)
            {
                followRight = target.transform.position.x > transform.position.x;
            }

            targetUnderTime += Time.fixedDeltaTime;
            if (targetUnderTime > followingDownStartTimeout)
            {
                return true;
            }
        }
        else
        {
            targetUnderTime = 0;
        }

        return false;
    }

    private bool canJump()
    {
        // Any vertical speed beyond ±0.0001 counts as airborne, so jumps start only when vertical
        // motion has stopped.
        if(body.velocity.y > 0.0001f || body.velocity.y < -0.0001f)
        {
            return false;
        }

        if(Time.timeSinceLevelLoad < lastJumpTime + jumpCooldown)
        {
            return false;
        }

        return true;
    }

    protected void turnToTarget()
    {
        // The rotator is called only when the facing is wrong. Equal x means facing left.
        if (rotator.isFacingRight() != target.transform.position.x > transform.position.x)
        {
            rotator.setFacingRight(target.transform.position.x > transform.position.x, 1);
        }
    }

    private bool hasTarget()
    {
        if(target == null)
        {
            return false;
        }

        // An inactive target is treated as absent, but the chase flags are left as they are.
        if(!target.isActiveTarget())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null target stops horizontal motion. A new target clears the follow-down and reached
    /// flags, flips followRight and turns the unit toward the target.
    /// </summary>
    public void newTarget(ShootableTarget target)
    {
        this.target = target;

        if(target != null)
        {
            followingDown = false;
            chasedTarget = false;

            followRight = !followRight;

            turnToTarget();
        }
        else
        {
            stopRunning();
        }
    }

    public void setChasingDistance(float distance)
    {
        seeker.setMaxDistance(distance);
    }

    public virtual void onDie(bool showAnimation = true)
    {
        // Disabling the component stops FixedUpdate, so the unit no longer chases after death.
        enabled = false;
    }

    public void onDieFinal() { }
}
