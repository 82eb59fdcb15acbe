/*
 * Drives an enemy character from a scripted SkirmishAIStrategy in solo mode, through its sibling
 * Runnable, Jumpable, Shootable and Speciable components. The AI starts in Start, or later in
 * FixedUpdate if this peer gains authority afterwards; in that case the inputs the player left on
 * are cleared first. One strategy is picked round-robin through a static index that every instance
 * shares. Three coroutines then run side by side: movement covers each strategy distance in turn
 * and jumps at the listed spots, shooting is switched on once after a timeout, and specials fire
 * after accumulated delays.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerCharacterAI : mNetworkBehaviour, ISetEnemy, Dieable {

	/// <summary>
	/// Because the index starts at 99, the first pick wraps to 0 for any list of 100 or fewer
	/// strategies.
	/// </summary>
	protected static int lastUsedStrategyIndex = 99;
	
	private bool AIStarted;
	
	private bool enemy;
	
	[SerializeField]
	private SkirmishAIStrategy[] defendStrategies;
	[SerializeField]
	private SkirmishAIStrategy[] attackStrategies;

	private bool isAttacker;
	private SkirmishAIStrategy currentStrategy;
	
	protected Jumpable[] jumpables;
	protected Runnable[] runnables;
	protected Shootable[] shootables;
	protected Speciable[] speciables;
	
	protected bool running, shooting;
	
	protected virtual void Start(){
		if(OFFLINE_MODE){
			this.enabled = false;
			return;
		}
		
		jumpables = GetComponents<Jumpable>();
		runnables = GetComponents<Runnable>();
		shootables = GetComponents<Shootable>();
		speciables = GetComponents<Speciable>();

        if (shouldBeControlletByAI())
            StartAI(false);
	}
	
	protected virtual void FixedUpdate(){
		if(!AIStarted && shouldBeControlletByAI())
			StartAI(true);
	}
	
	protected virtual void selectStrategy(){
		SkirmishAIStrategy[] strategies = isAttacker ? attackStrategies : defendStrategies;
			
		if(strategies == null || strategies.Length == 0)
			throw new System.Exception("No strategy available - " + gameObject.name);
			
		// Example: with the index at 1 and two strategies, it becomes 2 and wraps to 0; the attack
		// and defend lists share this one index.
		lastUsedStrategyIndex++;
		if(lastUsedStrategyIndex >= strategies.Length)
			lastUsedStrategyIndex = 0;
			
		currentStrategy = strategies[lastUsedStrategyIndex];
	}
	
	protected void StartAI(bool wasPlayerControlled){
        Debug.Log("AI taking control over " + gameObject.name);

        AIStarted = true;

        // An enemy on the host defends and an enemy on a client attacks; for example, enemy true
        // and isHost false gives isAttacker true.
        isAttacker = !(enemy == ConnectionController.getInstance().isHost());

		selectStrategy();
		
		// Only a takeover in the middle of play clears the inputs that a player left held.
		if(wasPlayerControlled)
			stopAllMovement();

		StartCoroutine(MovementRoutine());
		StartCoroutine(ShootingRoutine());
		StartCoroutine(SpeciableRoutine());
	}
	
	private void stopAllMovement(){
		
		foreach(Runnable moving in runnables){
			moving.runLeft(false);
            moving.runRight(false);
		}
		
		foreach(Jumpable moving in jumpables){
			moving.jumpUp(false);
		}
		
		foreach(Shootable shooting in shootables){
			shooting.shoot(false);
		}
	}
	
	protected virtual IEnumerator MovementRoutine(){

        yield return new WaitForSeconds(currentStrategy.RunTimeout);

        int currentJumpSpot = 0;
		
		foreach(float travelDistance in currentStrategy.TravelDistances){
			
			float startPosition = transform.position.x;
			
			// A negative distance runs against this side's forward direction; attackers treat
			// right as forward and defenders treat left as forward.
			if(travelDistance < 0)
				startRunning(true, !isAttacker);
			else
				startRunning(true, isAttacker);
			
			// The loop checks the distance covered since the segment began against the absolute
			// travel distance once per fixed step.
			while(Mathf.Abs(startPosition - transform.position.x) < Mathf.Abs(travelDistance)){
				yield return new WaitForFixedUpdate();
				
				// Jump spots are measured from the start of each segment, but currentJumpSpot
				// carries over between segments, so each spot can trigger at most once in all.
				if(currentJumpSpot < currentStrategy.JumpSpots.Length){
					if(Mathf.Abs(startPosition - transform.position.x) > currentStrategy.JumpSpots[currentJumpSpot]){
						StopCoroutine("JumpRoutine");
						StartCoroutine(JumpRoutine());
						currentJumpSpot++;
					}
				}
			}
			
			if(travelDistance < 0)
				startRunning(false, !isAttacker);
			else
				startRunning(false, isAttacker);
			
			yield return new WaitForFixedUpdate();
		}
	}
	
	protected virtual IEnumerator JumpRoutine(){
		
		foreach(Jumpable jump in GetComponents<Jumpable>()){
			jump.jumpUp(true);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		foreach(Jumpable jump in GetComponents<Jumpable>()){
			jump.jumpUp(false);
		}
	}
	
	protected virtual IEnumerator SpeciableRoutine(){
		// The waits add up, so times of 2 and 3 fire specials at 2 s and at 5 s.
		foreach(float time in currentStrategy.SpeciableTimes){
			yield return new WaitForSeconds(time);
			
			foreach(Speciable special in speciables){
				special.doSpecialAbility();
			}
		}
	}
	
	protected virtual IEnumerator ShootingRoutine(){
		yield return new WaitForSeconds(currentStrategy.ShootTimeout);
		// This routine turns shooting on once and never turns it off.
		startShooting(true);
	}
	
	private void startRunning(bool on, bool right){
		running = on;
		
		foreach(Runnable moving in runnables){
			if(right)
				moving.runRight(on);
			else
				moving.runLeft(on);
		}
	}

	private void startShooting(bool on)
	{
		shooting = on;
		
		foreach(Shootable shoot in shootables){
			shoot.shoot(on);
		}
	}
	
	/// <summary>
	/// All three conditions are required: solo mode, the enemy flag, and authority on this peer.
	/// </summary>
	private bool shouldBeControlletByAI(){
		return SOLO_MODE && enemy && hasAuthority();
	}
	
	public void SetAsEnemy()
	{
		enemy = true;
	}

	public virtual void onDie(bool showAnimation = true)
    {
        this.enabled = false;
    }

    public void onDieFinal()
    {
        
    }
}
