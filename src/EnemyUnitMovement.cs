/*
 * Patrols back and forth along the x axis by walkDistance from where each leg starts, waiting
 * waitTime seconds at each end. It writes a held position to the transform every physics step.
 * Getting a target switches it to an attacking state that halts patrol. After the target is lost,
 * patrol resumes one second later, facing the last patrol direction.
 */
using UnityEngine;

public class EnemyUnitMovement : MonoBehaviour, Dieable, NewShootTargetListener
{
    [SerializeField] private float walkDistance = default;
    [Range(0.1f, 20f)]
    [SerializeField] private float walkSpeed = default;
    [Range(0f, 10f)]
    [SerializeField] private float waitTime = default;

    private Animator animator;
    private bool isAnimatingRun;
    private UnitRotator rotator;

    private bool isWaiting;
    private float currentWaitTime;
    private float currentTimeWithoutTarget;
    private bool runningRight;
    private float startPosition;
    private float destinationPosition;
    private Vector3 positionHolder;
    /// <summary>
    /// Cleared by startRunning in Start. Until then FixedUpdate only turns off the run animation.
    /// </summary>
    private bool paused = true;
    private bool hasTarget;
    private bool isAttacking;


    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();

        rotator = GetComponent<UnitRotator>();
    }

    protected void Start()
    {
        positionHolder = new Vector3(transform.position.x,
            transform.position.y, transform.position.z);
        // A positive walkDistance starts the first leg rightward, and zero or negative starts it
        // leftward.
        startRunning(walkDistance > 0);
    }

    protected void FixedUpdate()
    {
        // Seconds without a target are counted only while attacking. After more than one second,
        // patrol resumes and the unit faces its previous patrol direction.
        if(!hasTarget && isAttacking)
        {
            currentTimeWithoutTarget += Time.fixedDeltaTime;
            if(currentTimeWithoutTarget > 1)
            {
                isAttacking = false;
                rotator.setFacingRight(runningRight, 1);
            }
        }

        if (paused || isAttacking)
        {
            setRunningAnim(false);
            return;
        }

        if (!isWaiting)
        {
            calculateRun();
        }
        else
        {
            calculateWaiting();
        }
    }

    private void calculateWaiting()
    {
        setRunningAnim(false);
        currentWaitTime += Time.fixedDeltaTime;
        if (currentWaitTime > waitTime)
        {
            // Each wait ends by starting a leg in the opposite direction, measured from the
            // current x.
            startRunning(!runningRight);
        }
    }

    private void calculateRun()
    {
        setRunningAnim(true);

        if (runningRight)
        {
            positionHolder.x += walkSpeed * Time.fixedDeltaTime;
            if (positionHolder.x > destinationPosition)
            {
                stopRunning();
            }
        }
        else
        {
            positionHolder.x -= walkSpeed * Time.fixedDeltaTime;
            if (positionHolder.x < destinationPosition)
            {
                stopRunning();
            }
        }

        // Y is copied from the transform so vertical motion from elsewhere is kept, while x comes
        // from the held value.
        positionHolder.y = transform.position.y;
        transform.position = positionHolder;
    }

    private void stopRunning()
    {
        // Snaps to the exact endpoint so legs stay walkDistance long. For example, start 0,
        // distance 3, speed 2 and 0.02 s steps overshoot to about 3.02, then snap to 3.
        positionHolder.x = destinationPosition;
        isWaiting = true;
    }

    private void setRunningAnim(bool on)
    {
        if (on != isAnimatingRun)
        {
            isAnimatingRun = on;
            animator.SetBool("running", on);
        }
    }

    private void startRunning(bool right)
    {
        paused = false;
        currentWaitTime = 0;
        isWaiting = false;
        runningRight = right;
        rotator.setFacingRight(runningRight, 1);
        startPosition = transform.position.x;
        if (right)
        {
            // Only the magnitude of walkDistance sets the leg length, and direction comes from the
            // argument.
            destinationPosition = startPosition + Mathf.Abs(walkDistance);
        }
        else
        {
            destinationPosition = startPosition - Mathf.Abs(walkDistance);
        }
    }

    public void onDie(bool showAnim = true)
    {
        enabled = false;
    }

    public void onDieFinal() { }

    public void newTarget(ShootableTarget target)
    {
        if(target == null)
        {
            // Losing a target restarts the one-second countdown only if one was held. A new target
            // sets attacking at once.
            if(hasTarget)
            {
                hasTarget = false;
                currentTimeWithoutTarget = 0;
            }
        }
        else
        {
            hasTarget = true;
            isAttacking = true;
        }
    }
}
