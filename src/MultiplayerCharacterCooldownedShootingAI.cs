/*
 * Fires at most once per cooldown seconds of level time. Requests to stop are ignored, and each
 * shot sends shoot(true) without ever resetting it.
 */
using UnityEngine;

public class MultiplayerCharacterCooldownedShootingAI : MultiplayerCharacterShootingAI {

	[SerializeField]
	private float cooldown;
	
	private float lastShot;

    public override void startShooting(bool on)
    {
        if (!on)
            return;
			
		// For example, with a cooldown of 3 and the last shot at 10, requests before 13 are
		// dropped. lastShot starts at 0, so the first shot needs at least cooldown seconds since
		// the level loaded.
		if(Time.timeSinceLevelLoad < lastShot + cooldown)
			return;
			
		lastShot = Time.timeSinceLevelLoad;

        foreach (Shootable shooting in shootables)
        {
            shooting.shoot(on);
        }
    }
}
