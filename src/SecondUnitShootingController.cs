using UnityEngine;

/// <summary>
/// Second weapon that fires only when the main unit calls performSecondShoot.
/// </summary>
public class SecondUnitShootingController : MultiplayerUnitShootingManager {
    public override void performShoot() {
        //Nothing here or else there will be a recursive call
    }
    public override void shoot(bool on) {
        //Do nothing since the unit only shoots by acces from the main one
    }

    public void performSecondShoot() {
        base.performShoot();
    }
}
