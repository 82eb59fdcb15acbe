/*
 * Switches the sibling Shootable components on and off for an AI character. startAI stores the
 * target layer mask and starts a loop. Every 0.8–1.3 s the loop fires at random, fires at a target
 * found ahead by raycast, or stops firing. Subclasses override startShooting to add charge or
 * cooldown rules, and onDie or stop ends the loop.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerCharacterShootingAI : mNetworkBehaviour, Dieable, Stoppable {

	protected Shootable[] shootables;
	
	protected UnitRotator rotator;
	
	[SerializeField]
	private float seekDistance;
	
	/// <summary>
	/// This field is not serialized, so it stays an empty mask until startAI sets it, and until
	/// then the raycasts hit nothing.
	/// </summary>
	private LayerMask layerTarget;
	
	[SerializeField, Range(0f, 1f)]
	private float randomShootingFactor;
	
	protected bool shooting;
	
	protected virtual void Start(){
		shootables = GetComponents<Shootable>();
		
		rotator = GetComponent<UnitRotator>();

        if (OFFLINE_MODE)
            this.enabled = false;
	}
	
	private IEnumerator shootingRoutine(){
		
		while(true){
			yield return new WaitForSeconds(Random.Range(0.8f, 1.3f));
			
			// randomShootingFactor is the chance per tick of firing whether or not a target is
			// present.
			if(Random.Range(0f, 1f) < randomShootingFactor){
				startShooting(true);
			}
			
			else  if(seekTarget(rotator.isFacingRight()) != null)
			{
				startShooting(true);
				// After a sighted shot, firing stays on for another 1–2 s before the next check.
				yield return new WaitForSeconds(Random.Range(1f, 2f));
			} 
			
			else {
				startShooting(false);
			}
		}
	}
	
	public virtual void startAI(bool wasPlayerControlled, LayerMask layerTarget)
	{
		this.layerTarget = layerTarget;
		StartCoroutine(shootingRoutine());
	}
	
	private GameObject seekTarget(bool right){
		
		RaycastHit2D target = Physics2D.Raycast(transform.position, right ? Vector2.right : Vector2.left, seekDistance, layerTarget);
		
		if(target.collider != null){
			HealthCounter health = target.collider.gameObject.GetComponent<HealthCounter>();
			if(health == null)
				return null;
				
			return health.gameObject;
		}
		
		return null;
	}

    public virtual void startShooting(bool on)
    {
		// Repeats of the current state are skipped, so the Shootables only see real changes.
		if(shooting == on)
			return;
		
		shooting = on;
		
        foreach (Shootable shooting in shootables)
        {
            shooting.shoot(on);
        }
    }
	
	public void onDie(bool showAnimation = true)
    {
		StopAllCoroutines();
        this.enabled = false;
    }

    public void onDieFinal()
    {
        
    }

    public void stop()
    {
        onDie(false);
    }
}
