/*
 * Finds and keeps a target for its unit. While none is held, FixedUpdate picks the first active
 * target in range from EnemyTargetsController. Once one is held, it checks each step that the
 * target is still active and near. Every change goes to the listeners through newTarget, including
 * null when the target is lost or the unit dies.
 */
using UnityEngine;

//Use it as a class that reports to an unit's shooting controller
//if unit see the enemy or not
public class EnemyTargetSeeker : mNetworkBehaviour, Dieable
{
    [SerializeField]
    public float maxSeekDistance = 30;
    [SerializeField]
    private float minSeekDistance;

    [SerializeField]
    private bool cumulateXYDistance = true;

    [SerializeField]
    private bool checkYDistance;
    [SerializeField]
    private float maxYDistance;

    [SerializeField]
    private float yDistanceOffset;

    //Fill it with NewShootTargetListeners
    //so they will recieve a signal about new target
    //and new state
    [SerializeField]
    private MonoBehaviour[] listeners;

    protected ShootableTarget currentTarget;
    protected short currentTargetIndex;
    private NewShootTargetListener[] newTargetListeners;
    /// <summary>
    /// Seconds the held target has spent out of range.
    /// </summary>
    private float currentOutOfDistanceTime;


    /// <summary>
    /// Overwrites all distance settings at once, for setup from code.
    /// </summary>
    public void Set(float maxDistance, float minDistance, bool cumulate, bool checkY, float maxYDis, float yDistOff)
    {
        maxSeekDistance = maxDistance;
        minSeekDistance = minDistance;
        cumulateXYDistance = cumulate;
        checkYDistance = checkY;
        maxYDistance = maxYDis;
        yDistanceOffset = yDistOff;
    }

    public void setMaxDistance(float maxD)
    {
        maxSeekDistance = maxD;
    }

    protected override void Awake()
    {
        base.Awake();
        // With no listener array, the listener list stays null until addNewTargetListener is
        // called.
        if (listeners == null)
            return;
        newTargetListeners = new NewShootTargetListener[listeners.Length];
        for (int i = 0; i < listeners.Length; i++)
        {
            // Each entry must implement NewShootTargetListener, or the cast throws.
            newTargetListeners[i] = (NewShootTargetListener)listeners[i];
        }
    }

    public void addNewTargetListener(NewShootTargetListener listener)
    {
        if (newTargetListeners == null)
            newTargetListeners = new NewShootTargetListener[0];

        // Grows by copying into an array one longer and appending the listener last.
        NewShootTargetListener[] copy = new NewShootTargetListener[newTargetListeners.Length + 1];
        for (int i = 0; i < copy.Length - 1; i ++)
            copy[i] = newTargetListeners[i];
        copy[copy.Length-1] = listener;
        newTargetListeners = copy;
    }

    public void setCurrentTarget(ShootableTarget target)
    {
        // The same target is not sent again, so listeners see only changes.
        if (currentTarget == target)
            return;

        currentTarget = target;
        
        foreach(NewShootTargetListener listener in newTargetListeners)
        {
            // Null listeners are skipped.
            if (listener != null)
                listener.newTarget(target);
        }
    }

    protected virtual void FixedUpdate()
    {
        if (currentTarget == null)
        {
            ShootableTarget target = seekTarget();
            if (target != null)
            {
                setCurrentTarget(target);
            }
        }
        else
        {
            checkCurrentTargetValidness();
        }
    }

    private void checkCurrentTargetValidness()
    {
        //check if this target is valid
        if (!currentTarget.isActiveTarget())
        {
            // An inactive target is dropped at once, without the out-of-range grace time.
            setCurrentTarget(null);
            return;
        }

        if (!checkDistance(currentTarget))
        {
            currentOutOfDistanceTime += Time.fixedDeltaTime;
            // Being out of range is tolerated for 1.25 s, about 63 steps of 0.02 s, before the
            // target is dropped.
            if (currentOutOfDistanceTime > 1.25f)
            {
                setCurrentTarget(null);
            }
        }
        else
        {
            // The counter resets only while the target is in range, not when a new target is
            // taken.
            currentOutOfDistanceTime = 0f;
        }
          
    }

    //I diidn't use getNearestTarget cause if first target isn't nearest - we don't have to change our target any time instantly
    //wait some time then check it
    private ShootableTarget seekTarget()
    {
        for (short i = 0; i < EnemyTargetsController.instance.getTargets().Count; i++)
        {
            // Scans in list order and returns the first match, storing its index.
            if (EnemyTargetsController.instance.getTargets()[i].isActiveTarget() && checkDistance(EnemyTargetsController.instance.getTargets()[i]))
            {
                currentTargetIndex = i;
                return EnemyTargetsController.instance.getTargets()[i];
            }
        }

        return null;
    }

    protected bool checkDistance(ShootableTarget target)
    {
        if (checkYDistance)
        {
            // Measures the vertical gap from the offset point, minus the target height. Own y 0,
            // offset 1, target y 5 and height 2 gives 2, which fails when maxYDistance is 1.
            if (Mathf.Abs(transform.position.y + yDistanceOffset - target.transform.position.y) - target.height > maxYDistance)
                return false;
        }

        if (cumulateXYDistance)
        {
            // Compares straight-line distance against maxSeekDistance; minSeekDistance plays no
            // part in this mode.
            if (Mathf.Sqrt(Mathf.Pow(transform.position.x - target.transform.position.x, 2) + Mathf.Pow(transform.position.y - target.transform.position.y, 2)) > maxSeekDistance)
            {
                return false;
            }
        }
        else
        {
            // Uses horizontal distance only, which must lie between min and max inclusive.
            if (Mathf.Abs(transform.position.x - target.transform.position.x) > maxSeekDistance || Mathf.Abs(transform.position.x - target.transform.position.x) < minSeekDistance)
            {
                return false;
            }
        }
        return true;
    }

    public void onDie(bool showAnimation = true)
    {
        stopSeeking();
    }

    public void onDieFinal()
    {
    }

    public void stopSeeking()
    {
        // Tells listeners the target is gone before the component stops updating.
        setCurrentTarget(null);
        this.enabled = false;
    }

    public void startSeeking()
    {
        // Only re-enables; the next step searches for a target from scratch.
        this.enabled = true;
    }
}
