/*
 * Enemy character that turns off its collider on death so it no longer registers hits, and
 * disables itself after the final death step.
 */
using UnityEngine;

public class mEnemyUnitController : Character {

	protected override void Awake() {
		base.Awake();
	}	
	

	public override void onDie(bool showAnimation = true) {
		base.onDie(showAnimation);
		GetComponent<Collider2D>().enabled = false;
	}


	public override void onDieFinal() {
		base.onDieFinal();	
		this.enabled = false;
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) { }
}
