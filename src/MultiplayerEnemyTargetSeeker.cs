/*
 * Picks a shooting target for an enemy unit and keeps peers agreeing on it. Every peer seeks and
 * validates targets locally. Only the authority sends 'T' messages holding the target's index in
 * MultiplayerEnemyTargetsManager's list, and receivers replace their own choice with that index,
 * where -1 means none. In offline mode the base class logic runs instead.
 */
using UnityEngine;

public class MultiplayerEnemyTargetSeeker : EnemyTargetSeeker, ISetEnemy {

	float firstRefreshTime = 0.5f;
	float refreshTime = 1.0f;

	float currentRefreshTime;

	float outOfDistanceTime;

	bool isEnemy = false;


	/// <summary>
	/// A missing target is sent as index -1.
	/// </summary>
	private void sendTargetRefreshMessage() {
		if(currentTarget == null) {
			currentTargetIndex = -1;
		}
		sendNetworkBehaviourMessage(
			getBehaviourMessageBuilder('T')
				.addShorts(currentTargetIndex),
			false, false
		);
	}


	protected override void FixedUpdate() {
		if(OFFLINE_MODE){
			base.FixedUpdate();
			return;
		}

		if(currentTarget == null) {
			mShootingTarget newTarget = seekTarget();
			if(newTarget != null) {
				setCurrentTarget(newTarget);
				if(hasAuthority()) {
					sendTargetRefreshMessage();
					resetRefreshing();
				}
			}
		} else {
			checkCurrentTargetValidness();
		}

		if(hasAuthority()) {
			refreshState();
		}
	}


	private void refreshState() {
		// Repeats the current target with growing gaps: after resetRefreshing the sends come 0.5
		// s, then 1 s, 2 s and 4 s apart, and so on.
		currentRefreshTime += Time.fixedDeltaTime;
		if(currentRefreshTime > refreshTime) {
			sendTargetRefreshMessage();
			currentRefreshTime = 0;
			refreshTime *= 2;
		}
	}


	private void resetRefreshing() {
		refreshTime = firstRefreshTime;
		currentRefreshTime = 0;
	}

	
	private void checkCurrentTargetValidness() {

		if(!currentTarget.isActiveTarget()) {
			setCurrentTarget(null);
			if(hasAuthority()) {
				sendTargetRefreshMessage();
				resetRefreshing();	
			}	
			return;
		}

		if(checkDistance(currentTarget)) {
			outOfDistanceTime = 0;
		} else {
			outOfDistanceTime += Time.fixedDeltaTime;
			if(hasAuthority()) {
				// The authority drops a target that has been out of range for over 1 s, while
				// other peers wait 2 s, so the authority's 'T' message normally decides first.
				if(outOfDistanceTime > 1f) {
					setCurrentTarget(null);
					sendTargetRefreshMessage();
					resetRefreshing();
				}
			} else {
				if(outOfDistanceTime > 2f) {
					setCurrentTarget(null);
				}
			}
		}
	}

	private mShootingTarget seekTarget() {
		short cnt = 0;
		foreach(mShootingTarget target in MultiplayerEnemyTargetsManager.instance.getTargets(false)) {
			if(target.isActiveTarget() && checkDistance(target)) {
				// The index counts every entry of getTargets(false), inactive and distant ones
				// included, because receivers look it up with getTarget(index, false).
				currentTargetIndex = cnt;
				return target;
			}
			cnt++;
		}
		return null;
	}


	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
		char action = message.getCategory();

		switch(action) {
			case 'T':
				currentTargetIndex = message.getNextShort();
				if(currentTargetIndex == -1) {
					setCurrentTarget(null);
				} else {
					setCurrentTarget(MultiplayerEnemyTargetsManager.instance.getTarget(currentTargetIndex, false));
				}
				break;
		}
	}

	public void SetAsEnemy()
	{
		isEnemy = true;
	}
}
