/*
 * Moves a unit back and forth along x between minX and maxX at a fixed speed, and pauses for
 * waitTime seconds at each end. FixedUpdate runs either wait or run each physics step unless the
 * unit is stopped. newTarget pauses the patrol while a shoot target exists and resumes it when
 * given null, and onDie halts the unit and disables the component. The peer with authority reports
 * its direction every second under category 'R'. The other peers adopt that direction only after
 * two mismatching reports in a row.
 */
using UnityEngine;

public class MultiplayerAIMovement : mNetworkBehaviour, IBaseMovement, NewShootTargetListener, Dieable {
	
	private Animator animator;
	private UnitRotator rotator;
	
	/// <summary>
	/// running mirrors the animator's "running" bool, so SetBool is only called when the state
	/// changes; stopped pauses the patrol but not the network refresh.
	/// </summary>
	private bool running, stopped;
	
	[SerializeField]
	private float speed;
	[SerializeField]
	private float waitTime;
	
	private bool runningRight;
	private bool waiting;
	private float currentWaitTime;
	
	private float minX;
	private float maxX;
	
	private float currentRefreshTime;
	
	protected override void Awake()
	{
		base.Awake();
		
		animator = GetComponent<Animator>();
		rotator = GetComponent<UnitRotator>();
	}
	
	public void setBounds(float minX, float maxX){
		this.minX = minX;
		this.maxX = maxX;
	}
	
	void FixedUpdate(){
		
		if(!stopped){
			if(waiting){
				wait();
			} else {
				run();
			}
		}
		
		if(hasAuthority() && !OFFLINE_MODE)
			refreshState();
	}
	
	private void run(){
		
		if(runningRight){
			
			// Each step adds speed times fixedDeltaTime, so a speed of 2 with a 0.02 s step moves
			// the unit 0.04 units; z is forced to 0.
			transform.position = new Vector3(transform.position.x + speed * Time.fixedDeltaTime, transform.position.y, 0);
			
			// An overshoot is clamped back to the bound, and the direction is flipped at once, so
			// the run after the wait heads the other way.
			if(transform.position.x >= maxX){
				transform.position = new Vector3(maxX, transform.position.y, 0);
				
				waiting = true;
				
				currentWaitTime = 0;
				
				runningRight = false;
			}
		} else {
			
			transform.position = new Vector3(transform.position.x - speed * Time.fixedDeltaTime, transform.position.y, 0);
			
			if(transform.position.x <= minX){
				transform.position = new Vector3(minX, transform.position.y, 0);
				
				waiting = true;
				
				currentWaitTime = 0;
				
				runningRight = true;
			}
		}
		
		if(!running){
			running = true;
			
			animator.SetBool("running", true);
		}
	}
	
	private void wait(){
		
		currentWaitTime += Time.fixedDeltaTime;
		if(currentWaitTime > waitTime){
			waiting = false;
			
			// Facing turns only when the wait ends, because runningRight was already flipped on
			// arrival at the bound.
			rotator.setFacingRight(runningRight, 1);
		}
		
		if(running){
			running = false;
			
			animator.SetBool("running", false);
		}
	}
	
	public void newTarget(ShootableTarget target){
		if(target == null){
			stopped = false;
			// running is still true only if the unit was stopped in the middle of a run, so the
			// facing and the animation are restored in that case alone.
			if(running){
				rotator.setFacingRight(runningRight, 1);
				animator.SetBool("running", true);
			}
		} else {
			stopped = true;

            if (running)
            {
                animator.SetBool("running", false);
            }
		}
	}
	
	public void onDie(bool showAnimation = true)
    {
		stopped = true;
		animator.SetBool("running", false);
		this.enabled = false;
	}

    public void onDieFinal()
    {
        
    }

    private void refreshState(){
		currentRefreshTime += Time.fixedDeltaTime;
		// The direction report goes out roughly once per second of fixed time.
		if(currentRefreshTime > 1f){
			currentRefreshTime = 0;
			sendNetworkBehaviourMessage(getBehaviourMessageBuilder('R').addBooleans(runningRight), false, false);
		}
	}

	private void refreshStateReceived(bool runningRight){
		// A matching report resets the count, and only a second mismatch in a row overrides the
		// local direction; a sequence of mismatch, match, mismatch never applies.
		if(runningRight == this.runningRight){
			wrongMessageCount = 0;
		} else {
			wrongMessageCount++;
			
			if(wrongMessageCount > 1)
				this.runningRight = runningRight;
		}
	}
	
	private int wrongMessageCount;
	
	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message){
		base.receiveNetworkMessage(message);
		
		char category = message.getCategory();
		
		if(category == 'R'){
			refreshStateReceived(message.getNextBoolean());
		} 
	}
}
