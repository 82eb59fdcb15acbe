/*
 * Acts as the puppet for a replayed recording. Record objects call its setters to play animator
 * parameters, move it, turn parts and kill it, and the velocity it reports is derived from those
 * position updates. Death runs in two stages: die calls onDie on each Dieable component, then
 * onDieFinal on each after two seconds. onDie marks IsDead, which ends playback, and switches the
 * colliders off 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

[DisallowMultipleComponent]
public class CloneController : Character
{	
	protected UnitRotator rotator;

    public bool IsDead
    {
        private set;
        get;
    }

    private Rigidbody2D rigidBody;

    private Vector2 currentVelocity;
    
    [SerializeField]
    private Transform[] movablePart;

    protected override void Awake()
    {
        base.Awake();
        rotator = GetComponent<UnitRotator>();
        rigidBody = GetComponent<Rigidbody2D>();
    }

    protected void Start()
    {
        // In offline mode clones cannot be damaged.
        if (mNetworkBehaviour.OFFLINE_MODE)
        {
            HealthCounter health = GetComponent<HealthCounter>();
            if(health != null)
                health.setInvulnerable(true);

        }
    }

	public virtual void setAnimTrigger(string name, byte code = 1)
	{
		animator.SetTrigger(name);
	}

	public virtual void setAnimFloat(string name, float value, byte code = 1)
	{
		animator.SetFloat(name, value);
	}
	
	public virtual void setAnimBool(string name, bool value, byte code = 1)
	{
		animator.SetBool(name, value);
	}
	
	public virtual void updatePosition(float x, float y, byte code = 1)
	{
        if(transform.position.x != x || transform.position.y != y)
        {
            // Velocity is the step divided by one fixed step, so moving 0.1 in x with a 0.02 s
            // step gives 5 units per second.
            currentVelocity = new Vector2((x - transform.position.x) / Time.fixedDeltaTime, (y - transform.position.y) / Time.fixedDeltaTime);
            transform.position = new Vector3(x, y, 0);
        }
        else
        {
            // An unchanged position means the clone stood still, so the velocity drops to zero.
            if (currentVelocity.x != 0 || currentVelocity.y != 0)
                currentVelocity = new Vector2(0, 0);
        }
	}

	public virtual void updateMovingPartRotation(int index, float rot)
	{
		// There is no bounds check; the index must fit movablePart.
		movablePart[index].localEulerAngles = new Vector3(0, 0, rot);
	}

	public virtual void startMoving()
	{
	}

	public virtual void stopMoving()
	{
	}

	public virtual void charge()
	{
	}

	public virtual void discharge()
	{
	}

	public override void onDie(bool showAnimation = true)
	{
		// The dead flag makes repeated death calls return early.
		if (dead)
			return;
		base.onDie(showAnimation);

		animator.SetBool("dead", true);
		IsDead = true;
		Invoke("onDieDelayed", 0.2f);
	}

    protected override Vector2 getCurrentVelocity()
    {
        return currentVelocity;
    }

    protected void onDieDelayed()
    {
        Collider2D[] cols = GetComponents<Collider2D>();

        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = false;
        }
    }

    public override void onDieFinal()
    {
        if (!mNetworkBehaviour.OFFLINE_MODE)
            Singleton<GlobalCallbacksManager>.Instance.multiplayerCloneDied(isEnemy);

        base.onDieFinal();
    }

	public void die()
	{
		Dieable[] dieables = GetComponents<Dieable>();
		
		for (int i = 0; i < dieables.Length; i++) 
			dieables[i].onDie();

		StartCoroutine(StartDieFinal(2.0f));
	}

	private IEnumerator StartDieFinal(float delay)
	{
		yield return new WaitForSeconds(delay);
		dieFinal();
	}

	public virtual void dieFinal()
	{
		Dieable[] dieables = GetComponents<Dieable>();
		
		for (int i = 0; i < dieables.Length; i++) 
			dieables[i].onDieFinal();
	}

	public virtual UnitRotator getRotator(byte code = 1)
	{
		return rotator;
	}

}
