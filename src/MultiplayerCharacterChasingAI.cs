/*
 * Controls an enemy character in solo mode that finds targets with horizontal raycasts and chases
 * them. It starts in Start, or later in FixedUpdate once this peer gains authority. A fresh start
 * plays an opening run pattern and then switches to chaseRoutine. A takeover instead clears the
 * inputs, faces the attack direction and goes straight to chasing. Shooting is handed to the
 * sibling MultiplayerCharacterShootingAI through startAI, which gets the same target layer mask.
 * All movement goes through the Runnable components.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerCharacterChasingAI : mNetworkBehaviour, ISetEnemy, Dieable, Stoppable {

	/// <summary>
	/// Seconds of attacker start delay added for each round after the second.
	/// </summary>
	private const float ATTACKER_DELAY_PERCLONE = 2f;
	
	private bool AIStarted;
	
	private bool enemy;

	protected Jumpable[] jumpables;
	protected Runnable[] runnables;
	protected Speciable[] speciables;
	
	protected UnitRotator rotator;
	
	private MultiplayerCharacterShootingAI shooting;
	
	[SerializeField]
	private float defenderSeekDistance;
	[SerializeField]
	private float attackerSeekDistance;
	
	[SerializeField]
	private float desiredDistance;
	[SerializeField]
	private float minDistance = -1f;
	
	[SerializeField]
	private LayerMask layerTarget;
	
	[SerializeField]
	private float startDelay;
	
	[SerializeField, Range(0f, 1f)]
	private float jumpChanceOnTick;
	
	private bool isAttacker;
	private float seekDistance;
	
	protected virtual void Start(){
		if(OFFLINE_MODE){
			this.enabled = false;
			return;
		}
		
		jumpables = GetComponents<Jumpable>();
		runnables = GetComponents<Runnable>();
		speciables = GetComponents<Speciable>();
		
		shooting = GetComponent<MultiplayerCharacterShootingAI>();
		rotator = GetComponent<UnitRotator>();
		
		if(shouldBeControlletByAI())
			StartAI(false);
	}
	
	private IEnumerator initialRunRoutine(float runTime){
		
		float delay = startDelay;
		if(isAttacker){
			// For example, round 4 gives 2 × (4 − 2) = 4 s, while round 2 gives 0 and round 1
			// gives −2.
			delay = ATTACKER_DELAY_PERCLONE * (MainGameController.instance.CurrentRound - 2);
		}
		yield return new WaitForSeconds(Random.Range(0.15f, 0.45f));
		startRunning(true, isAttacker);
		delay -= 0.2f;
		
		// Trace for round 4: the delay is 3.8, which is above 2, so the unit stops, waits 0.95 s,
		// runs forward, stops, waits 0.95 s, makes a short run back, waits 1.9 s and then runs
		// forward again. Otherwise it keeps running through the plain delay.
		if(delay > ATTACKER_DELAY_PERCLONE){
			startRunning(false, isAttacker);
			yield return new WaitForSeconds(delay / 4f);
			
			startRunning(true, isAttacker);
			yield return new WaitForSeconds(Random.Range(0.4f, 1.25f));
			startRunning(false, isAttacker);
			yield return new WaitForSeconds(delay / 4f);
			
			startRunning(true, !isAttacker);
			yield return new WaitForSeconds(Random.Range(0.4f, 1.25f));
			startRunning(false, !isAttacker);
			yield return new WaitForSeconds(delay / 2f);
			
			startRunning(true, isAttacker);
		} else {
			yield return new WaitForSeconds(delay);
		}
		
		
		// The unit then runs forward for another runTime seconds and stops before chasing begins.
		yield return new WaitForSeconds(runTime);
		startRunning(false, isAttacker);
		StartCoroutine(chaseRoutine());
	}
	
	private IEnumerator chaseRoutine(){
		
		// Each tick has a random pause, a possible jump, a second pause, a look ahead, then a look
		// behind, then the fallback.
		while(true){
			yield return new WaitForSeconds(Random.Range(0.1f, 0.7f));
			
			if(Random.Range(0f, 1f) < jumpChanceOnTick){
				StartCoroutine(JumpRoutine());
			}
			
			yield return new WaitForSeconds(Random.Range(0.1f, 0.7f));
			
			GameObject target = seekTarget(rotator.isFacingRight());
			
			if(target != null){
				// For a target ahead: closer than minDistance makes the unit back away, within
				// desiredDistance makes it stand, and farther away makes it advance. With the
				// default minDistance of −1 the first branch can never be taken.
				if(Mathf.Abs(target.transform.position.x - transform.position.x) < minDistance){
					startRunning(true, !rotator.isFacingRight());
				}
				else if(Mathf.Abs(target.transform.position.x - transform.position.x) < desiredDistance){
					startRunning(false, false);
					startRunning(false, true);
				} else {
					startRunning(true, rotator.isFacingRight());
				}
				
				continue;
			}
			
			target = seekTarget(!rotator.isFacingRight());
			
			// For a target behind: too close makes the unit run on forward, away from it. Within
			// desiredDistance, the unit runs toward it for 0.05 s and then stops in whichever
			// direction it now faces, so a Runnable that rotates when running turns it toward the
			// target.
			if(target != null){
				if(Mathf.Abs(target.transform.position.x - transform.position.x) < minDistance){
					startRunning(true, rotator.isFacingRight());
				}
				else if(Mathf.Abs(target.transform.position.x - transform.position.x) < desiredDistance){
					startRunning(true, !rotator.isFacingRight());
					yield return new WaitForSeconds(0.05f);
					startRunning(false, rotator.isFacingRight());
				} else {
					startRunning(true, !rotator.isFacingRight());
				}
				
				continue;
			}
			
			// An attacker that sees nothing keeps running right.
			if(isAttacker){
				startRunning(true, true);
				continue;
			}
			
			// A defender that sees nothing stands still about 65% of the time. Otherwise
			// Random.Range(1, 3) gives 1 or 2 and picks a random direction, which it runs in for
			// 0.5–1.5 s.
			if(Random.Range(0f, 1f) > 0.35f){
				startRunning(false, false);
				startRunning(false, true);
			} else {
				startRunning(true, Random.Range(1, 3) == 2);
				yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			}
		}
	}
	
	private GameObject seekTarget(bool right){
		// The raycast returns the first collider on layerTarget within seekDistance. If that
		// collider has no HealthCounter, the result is null, even when a valid target lies behind
		// it.
		RaycastHit2D target = Physics2D.Raycast(transform.position, right ? Vector2.right : Vector2.left, seekDistance, layerTarget);
		
		if(target.collider != null){
			HealthCounter health = target.collider.gameObject.GetComponent<HealthCounter>();
			if(health == null)
				return null;
				
			return health.gameObject;
		}
		
		return null;
	}
	
	protected virtual void FixedUpdate(){
		if(!AIStarted && shouldBeControlletByAI())
			StartAI(true);
	}
	
	protected void StartAI(bool wasPlayerControlled){
		Debug.Log("AI taking control over " + gameObject.name);

        AIStarted = true;

        isAttacker = !(enemy == ConnectionController.getInstance().isHost());
		
		if(isAttacker){
			seekDistance = attackerSeekDistance;
		}
		else{
			seekDistance = defenderSeekDistance;
		}
		
		if(wasPlayerControlled){
			stopAllMovement();
			rotator.setFacingRight(isAttacker, 1);
			StartCoroutine(chaseRoutine());
		} else {
			StartCoroutine(initialRunRoutine(2f));
		}
		
		shooting.startAI(wasPlayerControlled, layerTarget);
	}
	
	private void stopAllMovement(){
		
		foreach(Runnable moving in runnables){
			moving.runLeft(false);
            moving.runRight(false);
		}
		
		foreach(Jumpable moving in jumpables){
			moving.jumpUp(false);
		}
		
		shooting.startShooting(false);
	}
	
	protected virtual IEnumerator JumpRoutine(){
		
		foreach(Jumpable jump in GetComponents<Jumpable>()){
			jump.jumpUp(true);
		}
		
		yield return new WaitForSeconds(0.4f);
		
		foreach(Jumpable jump in GetComponents<Jumpable>()){
			jump.jumpUp(false);
		}
	}
	
	private void startRunning(bool on, bool right){
		foreach(Runnable moving in runnables){
			// When switching on, the opposite direction is cleared first so that both flags are
			// never set at once; switching off clears only the named direction.
			if(on){
				if(!right)
					moving.runRight(false);
				else
					moving.runLeft(false);
			}
			if(right)
				moving.runRight(on);
			else
				moving.runLeft(on);
		}
	}
	
	private bool shouldBeControlletByAI(){
		return SOLO_MODE && enemy && hasAuthority();
	}
	
	public void SetAsEnemy()
	{
		enemy = true;
	}

	public virtual void onDie(bool showAnimation = true)
    {
		StopAllCoroutines();
        this.enabled = false;
    }

    public void onDieFinal()
    {
        
    }

    /// <summary>
    /// stop reuses onDie, which ends every coroutine and disables the component.
    /// </summary>
    public void stop()
    {
        onDie(false);
    }
}
