/*
 * Flies an enemy by writing transform.position directly. Without a target it bobs around its
 * starting height, and with one it adjusts height and x toward the target every physics step.
 * Height follows the horizontal gap: within descendDistance the unit drops to about the target's
 * y, and otherwise it climbs to ascendHeight above the target. Horizontally it closes in at a
 * fixed speed until within desiredDistance, then holds x until the gap exceeds 115% of that
 * distance.
 */
using UnityEngine;

public class JetpackEnemyChasing : MonoBehaviour, NewShootTargetListener, Dieable
{
    [SerializeField]
    private float wobbleSpeed;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float descendDistance;
    [SerializeField]
    private float desiredDistance;
    [SerializeField]
    private float ascendHeight;
    [SerializeField]
    private float ascendSpeed;
    [SerializeField]
    private float descendSpeed;


    private ShootableTarget target;
    protected Animator animator;
    protected UnitRotator rotator;

    /// <summary>
    /// Set when within desiredDistance, cleared past 1.15 times that distance, and reset by every
    /// newTarget call.
    /// </summary>
    protected bool targetCaught = false;


    private float startHeight;
    private bool wobblingUp = true;


    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        rotator = GetComponent<UnitRotator>();
    }

    protected virtual void Start()
    {
        // Bobbing is always measured around this height taken in Start.
        startHeight = transform.position.y;
    }

    private void FixedUpdate()
    {
        if (hasTarget())
        {
            checkHeight();
            checkRotation();

            chase();
        }
        else
        {
            wobble();
        }
    }


    /// <summary>
    /// Outside the ±0.5 band the current direction carries the unit back toward startHeight at
    /// wobbleSpeed, so after a chase it drifts back to its starting height.
    /// </summary>
    private void wobble()
    {
        if (wobblingUp)
        {
            // The turn-around is checked before moving, so the unit can pass the band by one step
            // before reversing.
            if(transform.position.y > startHeight + 0.5f)
            {
                wobblingUp = false;
            }

            // The two-argument Vector3 constructor sets z to 0.
            transform.position = new Vector3(transform.position.x, 
                transform.position.y + wobbleSpeed * Time.fixedDeltaTime);
        }
        else
        {
            if(transform.position.y < startHeight - 0.5f)
            {
                wobblingUp = true;
            }

            transform.position = new Vector3(transform.position.x,
                transform.position.y - wobbleSpeed * Time.fixedDeltaTime);
        }
    }

    private void chase()
    {
        if (!targetCaught)
        {
            moveToTarget();
        }
        else if(Mathf.Abs(target.transform.position.x - transform.position.x) > desiredDistance * 1.15f)
        {
            targetCaught = false;
        }
    }

    private void checkHeight()
    {
        float distance = Mathf.Abs(target.transform.position.x - transform.position.x);

        if (distance < descendDistance)
        {
            flyDown();
        }
        else
        {
            flyUp();
        }
    }

    private void flyDown()
    { 
        // The target height band is from target y up to target y + 0.3. Above it the unit
        // descends, below it the unit climbs at descendSpeed, and inside it stays put.
        if(transform.position.y > target.transform.position.y + 0.3f)
        {
            transform.position = new Vector3(transform.position.x, 
                transform.position.y - descendSpeed * Time.fixedDeltaTime);
        }
        else if(transform.position.y < target.transform.position.y)
        {
            transform.position = new Vector3(transform.position.x,
                transform.position.y + descendSpeed * Time.fixedDeltaTime);
        }
    }

    private void flyUp()
    {
        // It only climbs. A unit already higher than ascendHeight above the target keeps its
        // height.
        if(transform.position.y < target.transform.position.y + ascendHeight)
        {
            transform.position = new Vector3(transform.position.x,
                transform.position.y + ascendSpeed * Time.fixedDeltaTime);
        }
    }

    private void moveToTarget()
    {
        float xDistance = target.transform.position.x - transform.position.x;

        if(Mathf.Abs(xDistance) < desiredDistance)
        {
            targetCaught = true;
            return;
        }

        // Moves speed units per second in the sign of xDistance. For example, speed 5 with a 0.02
        // s step moves 0.1.
        transform.position = new Vector3(transform.position.x + speed * Time.fixedDeltaTime * (xDistance > 0 ? 1 : -1),
            transform.position.y);
    }

    private void checkRotation()
    {
        if((target.transform.position.x > transform.position.x) != rotator.isFacingRight())
        {
            rotator.setFacingRight(!rotator.isFacingRight(), 1);
        }
    }

    private bool hasTarget()
    {
        // A destroyed Unity object also compares equal to null here, which sends the unit back to
        // bobbing.
        if(target == null)
        {
            return false;
        }
        return true;
    }

    public void newTarget(ShootableTarget target)
    {
        this.targetCaught = false;
        this.target = target;
    }

    public void onDie(bool showAnim = true)
    {
        // Disabling stops FixedUpdate, so the unit stops flying after death.
        enabled = false;
    }

    public void onDieFinal() { }
}
