/*
 * Spawns minion containers at a fixed round-time interval and lines up to three of them at set
 * positions for the boss to throw. The authority announces each spawn with an 'S' message carrying
 * an index into minions. Every peer instantiates the minion when the message arrives and pushes
 * the queue forward, and throwNextMinion removes the front minion.
 */
using UnityEngine;
using System.Collections.Generic;

public class mGiantBossMinionsQeueController : mNetworkBehaviour {

	private List<mMinionThrowContainer> minionQeue = new List<mMinionThrowContainer>();

	[SerializeField]
	private mMinionThrowContainer[] minions;

	private int currentMinion;

	[SerializeField]
	private float interval;

	[SerializeField]
	private float firstMinionPosition;

	[SerializeField]
	private float secondMinionPosition;

	[SerializeField]
	private float thirdMinionPosition;


	float lastSpawnTime;


	private void FixedUpdate() {
		// lastSpawnTime starts at 0, so the first spawn comes once round time passes interval.
		if(GameTimeController.instance.getCurrentRoundTime() > lastSpawnTime + interval) {
			lastSpawnTime = GameTimeController.instance.getCurrentRoundTime();
			spawnMinion(currentMinion);
			// The index advances on every peer, even for a null slot that spawns nothing.
			currentMinion++;
			if(currentMinion == minions.Length) {
				currentMinion = 0;
			}
		}
	}


	private void spawnMinion(int minionIndex) {
		if(!hasAuthority() || minions[minionIndex] == null) {
			return;
		}
		sendNetworkBehaviourMessage(getBehaviourMessageBuilder('S')
			.addUShorts((ushort)minionIndex),
			true, true);
	}


	private void performSpawnMinion(mMinionThrowContainer prefab) {
		GameObject obj = Instantiate(prefab.gameObject);
		minionQeue.Add(obj.GetComponent<mMinionThrowContainer>());
		obj.transform.position = transform.position;
		pushMinionsForward();
	}


	private void pushMinionsForward() {
		int cnt = 0;
		foreach(mMinionThrowContainer minion in minionQeue) {
			if(cnt == 0) {
				minion.goToPosition(firstMinionPosition);
			} else if(cnt == 1) {
				minion.goToPosition(secondMinionPosition);
			} else if(cnt == 2) {
				minion.goToPosition(thirdMinionPosition);
			} else {
				// Minions after the third keep their place until earlier ones are thrown.
				break;
			}
			cnt++;
		}
	}
	

	public int getMinionsToThrowCount() {
		int count = minionQeue.Count;
		// Early in the round the newest minion is held back: with lastSpawnTime 0.5 and 2 queued
		// this gives 1, with lastSpawnTime 3 and 3 queued it gives 2, and with 4 queued it gives
		// 4. An empty queue can give -1.
		if(lastSpawnTime < 1) {
			return count - 1;
		} else if(lastSpawnTime < 4 && count < 4) {
			return count - 1;
		}
		return count;
	}


	public void throwNextMinion() {
		// Needs at least one queued minion.
		minionQeue[0].throwMinion();
		minionQeue.Remove(minionQeue[0]);
		pushMinionsForward();
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
		char action = message.getCategory();

		switch(action) {
			case 'S':
				performSpawnMinion(minions[message.getNextUShort()]);
				break;
		}
	}
}
