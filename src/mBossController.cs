/*
 * Runs a boss as a cycle of stage components: Start begins stage 0, and each stage calls nextStage
 * when it ends, which starts the following stage.
 */
using UnityEngine;

public class mBossController : mNetworkBehaviour, Dieable {

	[SerializeField]
	private mBossStageController[] stages;

	protected Animator animator;

	protected int currentStage;


	protected override void Awake() {
		base.Awake();
		animator = GetComponent<Animator>();
	}


	protected virtual void Start() {
		startStage(0);
	}


	void startStage(int stage) {
		currentStage = stage;
		stages[currentStage].startStage();
	}


	public void nextStage() {
		currentStage++;
		// Wraps around: with 3 stages, index 2 is followed by 0, so the cycle repeats.
		if(currentStage == stages.Length) {
			currentStage = 0;
		}
		startStage(currentStage);
	}


	public virtual void onDie(bool showAnimation = true) {
		animator.SetBool("dead", true);
	}


	public void onDieFinal() {}
	
	private void dieFinal() {
		VictoryConditions.instance.OnBossKilled();
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) { }
}
