/*
 * Aims a gun by sweeping an aiming value from 0 to 1 and back through the animator. When a ray
 * from the aim point hits the target layers, the sweep holds and the second shooting animation
 * turns on. Online, the side with authority sends its aim and sweep direction every 0.6 s. The
 * other side blends toward the received aim and only adopts a different direction after two
 * disagreeing messages in a row. SetAsEnemy swaps in the enemy target layers.
 */
using UnityEngine;

public class ReaperGunController : mNetworkBehaviour, ISetEnemy, Dieable {

	[SerializeField]
	private float aimSpeed;
	[SerializeField]
	private float aimDistance;
	[SerializeField]
	private Transform aimPlace;

	private bool aimingDown;
	private Animator animator;
	private UnitRecorder recorder;
	private bool hasTarget;
	private bool isEnemy;

	[SerializeField]
	private LayerMask targetLayers;
	[SerializeField]
	private LayerMask enemyTargetLayers;

	private bool shooting;

    /// <summary>
    /// Animator blend value between 0 and 1, starting halfway.
    /// </summary>
    private float currentAim = 0.5f;

    private float currentRefreshTime;
    private float refreshInterval = 0.6f;
    
    /// <summary>
    /// Counts received messages in a row whose sweep direction differs from the local one.
    /// </summary>
    private int snapUpdates;

    protected override void Awake() {
        base.Awake();
        animator = GetComponent<Animator>();
        recorder = GetComponent<UnitRecorder>();
    }

    void FixedUpdate() {
		if (!hasTarget) {
			aim();
		}
		checkForTarget();
        if (hasAuthority() && !mNetworkBehaviour.OFFLINE_MODE) {
            refreshState();
        }
    }

	private void checkForTarget() {
		RaycastHit2D hit = Physics2D.Raycast(aimPlace.position, aimPlace.right, aimDistance, targetLayers);
		// No hit, or a hit on layer 19 or 16, stops shooting. hasTarget follows shooting, so aim()
		// pauses while firing.
		setShooting(hit.collider != null && hit.collider.gameObject.layer != 19 && hit.collider.gameObject.layer != 16);
		this.hasTarget = this.shooting;
    }
    

    private void setShooting(bool on) {
        // Repeat calls are skipped, so the animator and recorder only see changes.
        if (shooting == on) return;
        shooting = on;
        animator.SetBool("shooting2", on);
		if (recorder != null){ 
            recorder.recordBoolAnimation((byte)UnitRecorder.unitAnimationVariable.SHOOTING_ALTERNATIVE, on);
        }
	}

	private void aim() {
		if (!aimingDown) {
			// The value bounces between 0 and 1, clamped at each end before the direction flips.
			currentAim += Time.fixedDeltaTime * aimSpeed;
		    if (currentAim > 1f) {
			    currentAim = 1f;
			    aimingDown = !aimingDown;
			}
		} else {
			currentAim -= Time.fixedDeltaTime * aimSpeed;
		    if (currentAim < 0f) {
			    currentAim = 0f;
			    aimingDown = !aimingDown;
			}
		}
		animator.SetFloat("aimingAngle", currentAim);
		if (recorder != null) {
			recorder.recordFloatAnimation((byte)UnitRecorder.unitAnimationVariable.AIMING_ANGLE, currentAim);
		}
	}

	public void SetAsEnemy() {
		this.isEnemy = true;
		this.targetLayers = enemyTargetLayers;
	}

	public void onDie(bool showAnimation = true) {
		this.enabled = false;
	}

	public void onDieFinal() {

	}


    private void refreshState() {
        currentRefreshTime += Time.fixedDeltaTime;
        if (refreshInterval < currentRefreshTime) {
            currentRefreshTime = 0f;
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)'C')
                                        .addFloats(this.currentAim).addBooleans(this.aimingDown), false, false);
        }
    }

    private void refreshReceived(float rotation, bool down) {
        // Keeps 85% of the local value and takes 15% of the received one; local 0.5 and received
        // 0.9 give 0.56.
        this.currentAim = Mathf.Lerp(rotation, this.currentAim, 0.85f);
        this.animator.SetFloat("aimingAngle", this.currentAim);
        if (down != this.aimingDown) {
            snapUpdates++;
            if (snapUpdates > 1) { //if directions disagree on two syncHint - apply it
                this.aimingDown = down;
            }
        } else {
            // Agreement clears the count, so only back-to-back disagreements flip the direction.
            this.snapUpdates = 0;
        }
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        switch (message.getCategory()) {
            case 'C':
                refreshReceived(message.getNextFloat(), message.getNextBoolean());
                break;
        }
    }
}
