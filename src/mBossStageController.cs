/*
 * Base for one boss stage: it reads the boss controller and the Animator from its own GameObject,
 * and stopStage passes control to the boss's next stage.
 */
using UnityEngine;

public abstract class mBossStageController : mNetworkBehaviour {

	protected mBossController bossController;
    protected Animator animator;


	protected override void Awake() {
		base.Awake();
		bossController = GetComponent<mBossController>();
		animator = GetComponent<Animator>();
	}

	
	public abstract void startStage();

	
	protected virtual void stopStage() {
		bossController.nextStage();
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
	}
}
