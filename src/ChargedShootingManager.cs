/*
 * Keeps a charge level between 0 and 1 that drains while discharging and refills while charging.
 * It is updated every physics step and shown on the player's UI, and shooting cannot start below
 * 0.1 charge.
 */
using UnityEngine;

//Base manager for units with charged (laser) shooting
public class ChargedShootingManager : MultiplayerUnitShootingManager {

    bool discharging;

    [SerializeField] float chargeCapacity = 3;
    [SerializeField] float rechargeTime = 5;

    float currentCharge = 1;
    bool charging = true;

    public virtual void charge()
    {
        charging = true;
        discharging = false;
    }

    public virtual void discharge()
    {
        charging = false;
        discharging = true;
    }

    void calculateCharge()
    {
        if (discharging)
        {
            // A full charge lasts chargeCapacity seconds: with the default 3 and a 0.02 s step,
            // each step removes about 0.0067.
            currentCharge -= Time.fixedDeltaTime / chargeCapacity;

            if (currentCharge <= 0)
            {
                // Once empty, charging stays false until charge() is called, so the level stays at
                // zero until then.
                discharging = false;
                currentCharge = 0;
                shoot(false);
            }
        }
        else if (charging)
        {
            // Refilling from empty to full takes rechargeTime seconds.
            currentCharge += Time.fixedDeltaTime / rechargeTime;
            if (currentCharge > 1)
            {
                currentCharge = 1;
                charging = false;
            }
        }
                
        if(!isEnemy)
        {
            BaseUiManager.instance.getUnitControl().showChargeLevel(currentCharge);
        }
    }
    
    public override void shoot(bool on)
    {
        if (on && currentCharge < 0.1f)
            return;
        base.shoot(on);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        calculateCharge();
    }

}
