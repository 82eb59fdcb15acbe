/*
 * Uses the shooting manager for a sword attack. Starting and stopping set isShooting and the
 * "swording" animator flag, performSwordAttack forwards to performShoot, and setLevel ignores its
 * level and fixes damagePerSecond at 250.
 */
using UnityEngine;

public class DalvorixBossSwording : AIShootingManager {
	
    private float dalvorixSwordDamage = 250f;

    override protected void stopShooting(){
        isShooting = false;
		animator.SetBool("swording", false);
    }

	override protected void startShooting(){
        isShooting = true;
		animator.SetBool("swording", true);
	}

	public void performSwordAttack(){
		performShoot();
	}

    /// <summary>
    /// The level argument is ignored, so the sword damage is the same at every level.
    /// </summary>
    public override void setLevel( int level ){
        damagePerSecond = dalvorixSwordDamage;

    }
	
}
