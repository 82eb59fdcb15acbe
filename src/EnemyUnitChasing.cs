/*
 * Moves an enemy along the x axis toward its target by writing transform.position directly, held
 * inside the minX to maxX range. A hysteresis band between minDesiredDistance and
 * maxDesiredDistance decides when the target counts as reached. A non-null target from newTarget
 * starts chasing and permanently disables any assigned patrol movement, and a null target stops
 * chasing. Each physics step with a target and shouldChase set, the unit steps closer unless it
 * has already reached the target, then updates the reached flag and its facing.
 */
using UnityEngine;

public class EnemyUnitChasing : MonoBehaviour, NewShootTargetListener, Dieable
{
    [SerializeField] private EnemyUnitMovement movement = default;
    [SerializeField] [Range(0.5f, 20f)] protected float minDesiredDistance = default;
    [SerializeField] [Range(1f, 25f)] private float maxDesiredDistance = default;
    [SerializeField] protected float maxX = default;
    [SerializeField] protected float minX = default;

    [Range(0.1f, 20f)]
    [SerializeField] protected float runSpeed = default;

    /// <summary>
    /// Set when the x gap drops below minDesiredDistance and cleared once it exceeds
    /// maxDesiredDistance. With 3 and 6, the unit stops under 3 and resumes after 6.
    /// </summary>
    protected bool chasen = false;
    /// <summary>
    /// Records that a target was assigned, kept separate from the reference, so a destroyed target
    /// can be noticed in isChasing.
    /// </summary>
    private bool hasTarget = false;
    protected ShootableTarget target;

    protected Animator animator;
    protected bool animatingRun = false;

    protected UnitRotator rotator;

    /// <summary>
    /// When false, the base FixedUpdate does nothing.
    /// </summary>
    [SerializeField] protected bool shouldChase = true;


    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();

        rotator = GetComponent<UnitRotator>();
    }
    

    public void newTarget(ShootableTarget target)
    {
        if(target != null)
        {
            startChasing(target);
        }
        else
        {
            stopChasing();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (isChasing() && shouldChase)
        {
            if (!chasen)
            {
                moveToTarget();
            }

            checkState();
            checkRotation();
        }      
    }

    protected virtual void moveToTarget()
    {
        if(transform.position.x < target.transform.position.x)
        {
            moveRight();
        }
        else
        {
            moveLeft();
        }        
    }

    protected void moveRight()
    {
        // At the boundary the step is skipped and the run animation cleared. A step can still
        // carry x up to one step past maxX.
        if(transform.position.x >= maxX)
        {
            unsetRunningAnim();
            return;
        }

        setRunningAnim();
        // Moves runSpeed units per second: runSpeed 4 with a 0.02 s step shifts x by 0.08.
        setNewX(transform.position.x + runSpeed * Time.fixedDeltaTime);
    }

    protected void moveLeft()
    {
        if (transform.position.x <= minX)
        {
            unsetRunningAnim();
            return;
        }

        setRunningAnim();
        setNewX(transform.position.x - runSpeed * Time.fixedDeltaTime);
    }

    protected void setNewX(float x)
    {
        // Z is forced to 0.
        transform.position = new Vector3(x,
            transform.position.y, 0);
    }

    private void checkRotation()
    {
        if(transform.position.x < target.transform.position.x)
        {
            if(!rotator.isFacingRight())
            {
                rotator.setFacingRight(true, 1);
            }
        }
        else
        {
            if (rotator.isFacingRight())
            {
                rotator.setFacingRight(false, 1);
            }
        }
    }

    private void checkState()
    {
        float distance = Mathf.Abs(transform.position.x - target.transform.position.x);

        if (!chasen && distance < minDesiredDistance)
        {
            chasen = true;

            unsetRunningAnim();
        }
        else if(chasen && distance > maxDesiredDistance)
        {
            chasen = false;
        }
    }

    private void stopChasing()
    {
        unsetRunningAnim();
        target = null;
        chasen = false;
        hasTarget = false;
    }

    private void startChasing(ShootableTarget target)
    {
        if (movement != null)
        {
            // Patrol is switched off and its reference dropped, so it is not turned back on when
            // the target is lost.
            movement.enabled = false;
            movement = null;
        }

        this.target = target;
        this.hasTarget = true;
        // Checking distance at once means a target already within range does not cause a step of
        // movement.
        checkState();
    }

    protected bool isChasing()
    {
        if (hasTarget)
        {
            // A destroyed Unity object compares equal to null, so the chase is cleared here even
            // without a newTarget(null) call.
            if(target == null)
            {
                stopChasing();
                return false;
            }

            return true;
        }

        return false;
    }


    public virtual void onDie(bool showAnimation = true)
    {
        // Disabling stops FixedUpdate, so movement ends at death.
        enabled = false;
    }

    public void onDieFinal()
    {
    }

    protected void setRunningAnim()
    {
        if (!animatingRun)
        {
            animatingRun = true;
            animator.SetBool("running", animatingRun);
        }
    }

    protected void unsetRunningAnim()
    {
        if (animatingRun)
        {
            animatingRun = false;
            animator.SetBool("running", animatingRun);
        }
    }
}
