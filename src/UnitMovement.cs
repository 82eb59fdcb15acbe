/*
 * Turns held run and jump inputs into Rigidbody2D velocity. The input methods only set flags,
 * update facing through UnitRotator and switch animator bools, and FixedUpdate applies the flags
 * every physics step. Animation changes are also written to the UnitRecorder, with 1 for running
 * and 2 for jumping. onDie stops horizontal motion and disables the component, which ends the
 * physics updates.
 */
using UnityEngine;

public class UnitMovement : MonoBehaviour, Runnable, Jumpable, Dieable {
	[SerializeField] protected float runSpeed;
	[SerializeField] protected float jumpSpeed;
    [SerializeField]
    protected GroundChecker groundChecker;
    
    
    protected bool runningRight;
	protected bool runningLeft;
    protected bool jumping;

    protected bool animatingRun;
	protected bool animatingJump;

	protected Rigidbody2D body;
    protected Animator animator;
    protected UnitRecorder recorder;
    protected UnitRotator rotator;

    protected virtual void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        recorder = GetComponent<UnitRecorder>();
        rotator = GetComponent<UnitRotator>();
    }


    protected virtual void FixedUpdate()
    {
        setRunning();
        setJumping();
    }

    protected virtual void setRunning()
    {
        // Right wins if both directions are held; with neither, horizontal speed is set to 0 while
        // vertical speed is kept.
        if (runningRight)
        {
            body.velocity = new Vector2(runSpeed, body.velocity.y);
        }
        else if (runningLeft)
        {
            body.velocity = new Vector2(-runSpeed, body.velocity.y);
        }
        else
        {
            body.velocity = new Vector2(0, body.velocity.y);
        }
    }

    protected virtual void setJumping()
    {
        // jumping is a held flag, so a held button jumps again on each landing.
        if (jumping && groundChecker.isOnGround())
        {
            // The near-zero vertical speed check stops the jump from being reapplied while
            // vertical motion is underway, even if the ground check already reports contact.
            if (body.velocity.y < 0.01f && body.velocity.y > -0.01f)
            {
                body.velocity = new Vector2(body.velocity.x, jumpSpeed);
            }
        }
    }

    public void runLeft(bool on)
    {
        startRunningLeft(on);
    }

    void startRunningLeft(bool on)
    {
        runningLeft = on;
        checkOrientation();
        checkAnimation();
    }

    public void runRight(bool on)
    {
        startRunningRight(on);
	}

	void startRunningRight(bool on)
	{
        runningRight = on;
        checkOrientation();
        checkAnimation();
	}

    public virtual void jumpUp(bool on)
    {
        startJumping(on);
    }

    protected virtual void startJumping(bool on)
    {
        jumping = on;
        checkAnimation();
    }

    protected virtual void checkAnimation()
    {
        // animatingRun and animatingJump mirror the animator, so bools are set and recorded only
        // when the state changes.
        if (runningLeft || runningRight)
        {
            if (!animatingRun)
            {
                changeRunningAnimation(true);
            }
        }
        else if (!runningLeft && !runningRight && animatingRun)
        {
            changeRunningAnimation(false);
        }

		if (jumping && !animatingJump)
        {
			changeJumpingnimation(true);
		}
        else if ((!jumping && animatingJump))
        {
			changeJumpingnimation(false);
		}

	}

    

    protected virtual void changeRunningAnimation(bool on)
    {
        recorder.recordBoolAnimation(1, on);
        animatingRun = on;
        animator.SetBool("running", on);
	}

    protected virtual void changeJumpingnimation(bool on)
    {
        recorder.recordBoolAnimation(2, on);
        animatingJump = on;
        animator.SetBool("jumping", on);
	}

    protected virtual void checkOrientation()
    {
        // Facing changes only when a held direction opposes the current facing; releasing a button
        // never turns the unit.
        if (runningRight && !rotator.isFacingRight())
        {
            rotator.setFacingRight(true);
            recorder.recordRotatorState(true);
        }
        else if (runningLeft && rotator.isFacingRight())
        {
            rotator.setFacingRight(false);
            recorder.recordRotatorState(false);
		}

	}

    #region Dieable interface mplementation
    public virtual void onDie(bool showAnimation = true)
    {
        body.velocity = new Vector2(0, body.velocity.y);
        enabled = false;
        // groundChecker may be unassigned here.
        if (groundChecker != null)
        {
            groundChecker.gameObject.SetActive(false);
        }
    }
    public void onDieFinal()
    {
        
    }
    #endregion
}
