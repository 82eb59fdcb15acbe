/*
 * Boss stage in which the authority broadcasts, in an 'M' message, how many queued minions to
 * throw. Each peer then plays the throw animation, and each performThrow call throws one minion
 * until the count runs out.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class mGiantMinionThrowStageController : mBossStageController {

	[SerializeField]
	private mGiantBossMinionsQeueController minionQeue;
	
	int minionsToThrow = 0;


	public override void startStage() {
		enabled = true;
		if(hasAuthority()) {
			sendNetworkBehaviourMessage(
				getBehaviourMessageBuilder('M')
				.addShorts((short)minionQeue.getMinionsToThrowCount()),
				true, true);
		}
	}


	void startThrowing() {
		// A count of zero or below, including -1 from an empty queue, skips throwing and ends the
		// stage after 1 s.
		if(minionsToThrow > 0) {
			animator.SetBool("throwing", true);
		} else {
			Invoke("stopStage", 1f);
		}
	}


	public void performThrow() {
		minionsToThrow--;
		minionQeue.throwNextMinion();
		if(minionsToThrow == 0) {		
			animator.SetBool("throwing", false);
			Invoke("stopStage", 2f);
		} 
	}
	

	protected override void stopStage() {
		enabled = false;
		base.stopStage();
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
		char action = message.getCategory();

		switch(action) {
			case 'M':
				minionsToThrow = message.getNextShort();
				startThrowing();
				break;
		}
	}
}
