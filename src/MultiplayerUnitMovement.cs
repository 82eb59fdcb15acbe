/*
 * Moves a unit through Rigidbody2D velocity, with running and jumping kept in sync over the
 * network. runLeft, runRight and jumpUp set local flags, update facing and animation, and
 * broadcast the change. receiveNetworkMessage applies the same changes on other peers without
 * sending them again. FixedUpdate turns the flags into velocity each step, and on the peer with
 * authority it resends the full state every 0.3 s as a correction. Changes to animation and
 * rotation are also recorded in the MultiplayerUnitRecorder.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Serialization;
using Random = UnityEngine.Random;

public class MultiplayerUnitMovement : mNetworkBehaviour, Runnable, Jumpable, Dieable, ISetEnemy, Stoppable {

    /*
     * Movement speed in run and height in jump.
     */
	[SerializeField]
    protected float runSpeed;
	[SerializeField]
    protected float jumpSpeed;

    //Current state of unit movement
    protected bool runningRight;
    protected bool runningLeft;
    protected bool jumping;
    protected bool animatingRun;
    protected bool animatingJump;

    /*
     * Game Object detecting collision with platform.
     * By this parameter unit decides whether it is possible and needed
     * to do the jump.
     */
    [SerializeField]
    protected GroundChecker groundChecker;

    //Unit's Rigidbody
    protected Rigidbody2D body;
    //Unit's Animator
    protected Animator animator;
    protected MultiplayerUnitRecorder recorder;
    protected UnitRotator rotator;
	
	[SerializeField]
	private bool rotate = true;
	
	protected bool isEnemy;

	private const float refreshTime = 0.3f;
	private float currentRefreshTime;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, and it fills
    /// groundChecker from a child by default.
    /// </summary>
    private void Reset()
    {
        groundChecker = GetComponentInChildren<GroundChecker>();
    }

    protected override void Awake(){
        base.Awake();
            
        movementAwake();
    }

    /// <summary>
    /// This method is virtual so that subclasses can fetch extra components; Awake calls it after
    /// base.Awake.
    /// </summary>
    protected virtual void movementAwake(){
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
		recorder = GetComponent<MultiplayerUnitRecorder>();
		rotator = GetComponent<UnitRotator>();
    }

    protected virtual void FixedUpdate()
    {
        setRunning();
		
		setJumping();
		
		if(hasAuthority() && !OFFLINE_MODE){
			refreshMovement();
		}
    }

    protected virtual void setRunning(){
        // Right wins when both flags are set, and vertical velocity is kept so that gravity and
        // jumps are unaffected.
        if(runningRight){
			body.velocity = new Vector2(runSpeed, body.velocity.y);
		} else if(runningLeft){
			body.velocity = new Vector2(-runSpeed, body.velocity.y);
		} else {
			body.velocity = new Vector2(0, body.velocity.y);
		}
    }

    protected virtual void setJumping()
    {
        // A jump starts only when the unit is grounded and its vertical speed is within ±0.01, so
        // a held jump does not kick again while rising but fires again on landing.
        if (jumping && groundChecker.isOnGround())
        {
            if(body.velocity.y < 0.01f){
				if(body.velocity.y > -0.01f){
		            body.velocity = new Vector2(body.velocity.x, jumpSpeed);
				}
            }
        }
    }
	
	public virtual void runLeft(bool on)
	{
		startRunningLeft(on);
		
		if(!OFFLINE_MODE)
			sendRunLeftRefreshMessage();
	}
	
	private void sendRunLeftRefreshMessage(){
		sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessageType.Left).addBooleans(runningLeft), false, false);
	}
	
	private void startRunningLeft(bool on){
		
		runningLeft = on;
        
        checkOrientation();

        checkAnimation();
	}
	
	public virtual void runRight(bool on)
	{
		startRunningRight(on);
		
		if(!OFFLINE_MODE)
			sendRunRightRefreshMessage();
	}
	
	private void sendRunRightRefreshMessage(){
		sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessageType.Right).addBooleans(runningRight), false, false);
	}
	
	private void startRunningRight(bool on){
		
		runningRight = on;
        
        checkOrientation();

        checkAnimation();
	}
	
	public virtual void jumpUp(bool on)
	{
		startJumping(on);
		
		if(!OFFLINE_MODE)
			sendJumpingRefreshMessage();
	}
	
	private void sendJumpingRefreshMessage(){
		sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessageType.Jump).addBooleans(jumping), false, false);
	}
	
	protected virtual void startJumping(bool on){
		jumping = on;
        
        checkAnimation();
	}

    protected virtual void checkAnimation()
    {
        // The run animation plays while either direction flag is set.
        if (runningLeft || runningRight)
        {
            if (!animatingRun){
				changeRunningAnimation(true);
        	} 
        } else if(animatingRun) {
			changeRunningAnimation(false);
		}
		
		if (jumping && !animatingJump)
        {
			changeJumpingnimation(true);
        }
        else if (!jumping && animatingJump)
        {
			changeJumpingnimation(false);
        }
    }

    protected virtual void changeRunningAnimation(bool on){
		
		// The numbers 1 and 2 are the recorder's keys for the running and jumping animations.
		recorder.recordBoolAnimation(1, on);
		animatingRun =  on;
		animator.SetBool("running", on);
	}
	
	protected virtual void changeJumpingnimation(bool on){
		
		recorder.recordBoolAnimation(2, on);
		animatingJump =  on;
		animator.SetBool("jumping", on);
	}
	
	private void checkOrientation(){
		
        // With rotate false, the unit keeps its facing whatever the direction.
        if(!rotate)
            return;

		// Facing changes only on a mismatch, so the rotator and the recorder see only real turns.
		if(runningRight && !rotator.isFacingRight())
        {
            rotator.setFacingRight(true, 1);
			
			recorder.recordRotatorState(true);
        }
        else if(runningLeft && rotator.isFacingRight())
        {
            rotator.setFacingRight(false, 1);
			
			recorder.recordRotatorState(false);
        }
	}

	public virtual void onDie(bool showAnimation = true)
    {
		this.enabled = false;
		
		if(groundChecker != null)
			groundChecker.gameObject.SetActive(false);
    }

    public void onDieFinal()
    {
        
    }
	
	private void refreshMovement(){
		currentRefreshTime += Time.fixedDeltaTime;
		if(currentRefreshTime > refreshTime){
			currentRefreshTime = 0;
			
			// The order right, left, jump must match the order in which the Refresh case reads the
			// values.
			sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte) NetworkMessageType.Refresh).addBooleans(runningRight, runningLeft, jumping), false, false);
		}
	}
	
	public void SetAsEnemy()
	{
		isEnemy = true;
	}
	
	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message){
		// Categories are the enum values cast to bytes. Incoming changes go to the start methods
		// rather than the run methods, so they are not broadcast again.
		switch(message.Category){
			case (byte) NetworkMessageType.Right:
				startRunningRight(message.getNextBoolean());
				break;
			case (byte) NetworkMessageType.Left:
				startRunningLeft(message.getNextBoolean());
				break;
			case (byte) NetworkMessageType.Jump:
				startJumping(message.getNextBoolean());
				break;
			case (byte) NetworkMessageType.Refresh:
				startRunningRight(message.getNextBoolean());
				startRunningLeft(message.getNextBoolean());
				startJumping(message.getNextBoolean());
				break;
		}
	}
	
	/// <summary>
	/// Stopping goes through the public methods, so each stop is also broadcast when online.
	/// </summary>
	public void stop(){
		runRight(false);
		runLeft(false);
		jumpUp(false);
	}
	
	
	protected enum NetworkMessageType
	{
		Right,
		Left,
		Jump,
		Refresh,
		
		JumpOnce
	}
}
