/*
 * Gates the base shooting AI with a charge from 0 to 1 that drains while firing and refills while
 * idle, each at the rate of one full charge per shootTime seconds.
 */
using UnityEngine;

public class MultiplayerCharacterChargedShootingAI : MultiplayerCharacterShootingAI {
	
	[SerializeField]
	private float chargeTime;
	[SerializeField]
	private float shootTime;
	private float currentCharge = 1;
	
	public override void startShooting(bool on)
	{
        if (!on)
        {
			base.startShooting(false);
            return;
        }

        // Firing starts only above 0.85 charge, so an emptied gun must refill most of the way
        // first; with shootTime 2, a full drain takes 2 s.
        if (!shooting && currentCharge > 0.85f)
        {
			base.startShooting(true);
        }
	}

    void FixedUpdate()
    {
        if (shooting)
        {
            currentCharge -= Time.fixedDeltaTime / shootTime;
        	if(currentCharge <= 0f){
        		currentCharge = 0;
        		startShooting(false);
        	}
        }
        else if(currentCharge < 1f)
        {
            currentCharge += Time.fixedDeltaTime / shootTime;
        }
    }
}
