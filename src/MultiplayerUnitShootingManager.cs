/*
 * Adds network sync to the unit shooting manager. The peer with authority broadcasts each change
 * of shooting state under category 'S'. Outside solo mode it also resends that state on a timer
 * that backs off. Bullets fired by an enemy unit have every ISetEnemy component in them flagged,
 * including those on inactive children.
 */
using UnityEngine;

/*
 * Support for regular shooting in multiplayer games.
 */

public class MultiplayerUnitShootingManager : UnitShootingManager, Stoppable {
	
	protected bool shooting;
	
	private float currentRefreshTime;
	/// <summary>
	/// After a shooting change, resends come 0.2, 0.4, 0.8 s and so on apart, because refreshTime
	/// doubles after each send; that is at 0.2, 0.6 and 1.4 s in total.
	/// </summary>
	private float firstRefreshTime = 0.2f;
	/// <summary>
	/// This is the wait before the first resend, used until any shooting change occurs.
	/// </summary>
	private float refreshTime = 5f;
	
	protected override void modifyBullet(UnitBulletController bullet){
		base.modifyBullet(bullet);
		
		if(isEnemy){
			SetBulletEnemy(bullet);
		}
	}
	
	protected void SetBulletEnemy(BulletController bullet){
		var detectors = bullet.gameObject.GetComponentsInChildren<ISetEnemy>(true);
		for(int i = 0; i < detectors.Length; i++){
			detectors[i].SetAsEnemy();
		}
	}
	
	protected virtual void FixedUpdate()
    {
        if(!OFFLINE_MODE){
			if(hasAuthority() && !SOLO_MODE){
				refreshState();
			}
		}
    }
	
	public override void shoot(bool on){
        base.shoot(on);

        shooting = on;
		
		if(!OFFLINE_MODE){
			if(hasAuthority()){
				sendShootStateRefreshMessage();
				currentRefreshTime =  0;
				resetRefreshing();
			}
		}
    }

	protected virtual void sendShootStateRefreshMessage(){
		sendNetworkBehaviourMessage(getBehaviourMessageBuilder('S').addBooleans(shooting), false, false);
	}
	
	protected virtual void refreshState(){
		currentRefreshTime += Time.fixedDeltaTime;
		if(currentRefreshTime > refreshTime){
			currentRefreshTime = 0;
			refreshTime *= 2f;
			
			sendShootStateRefreshMessage();
		}
	}
	
	protected void resetRefreshing(){
		refreshTime = firstRefreshTime;
	}
	
	protected override void receiveNetworkMessage(mNetworkBehaviourMessage message){
		char category = message.getCategory();
		
		if(category == 'S'){
			// A received 'S' calls shoot, which broadcasts again only if this peer has authority.
			shoot(message.getNextBoolean());
		} 
	}
	
	public void stop(){
		shoot(false);
	}
}
