/*
 * Limits the unit to a magazine of bulletCount shots that refills one shot at a time. shoot
 * refuses to start when the magazine is empty. performShoot spends a shot and stops firing at
 * zero. The side with authority reloads on each fixed step and reports the combined progress to
 * the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadierShootingController : MultiplayerUnitShootingManager {

    [SerializeField]
    private int bulletCount = 3;
    [SerializeField]
    private float reloadTime = 3;

    private int currentBulletCount;
    private float currentReloadTime;

    protected override void Awake(){
        base.Awake();
        currentBulletCount = bulletCount;
    }

    public override void shoot(bool on) {
        if(on && currentBulletCount <= 0) {
            return;
        }
        base.shoot(on);
    }

    public override void performShoot() {
        base.performShoot();
        if (hasAuthority()) {
            currentBulletCount--;
            if(currentBulletCount < 1) {
                shoot(false);
            }
        }
    }


    protected override void FixedUpdate() {
        base.FixedUpdate();
        if (hasAuthority()) {
            countBullets();
        }
    }

    private void countBullets() {
        if(currentBulletCount < bulletCount) {
            currentReloadTime += Time.fixedDeltaTime;
            // Leftover time past the threshold is dropped; the timer restarts at zero after each
            // added shot.
            if(currentReloadTime > reloadTime) {
                currentBulletCount++;
                currentReloadTime = 0f;
            }
            showAmmo();
        }
    }

    private void showAmmo() {
        if (isEnemy) {
            return;
        }
        // Whole shots plus reload progress, both divided by bulletCount. With 3 shots, 1 loaded
        // and 1.5 of 3 s reloaded, this gives 1/3 + 0.5/3 = 0.5.
        BaseUiManager.instance.getUnitControl().showChargeLevel((float)(currentBulletCount) / bulletCount + currentReloadTime / reloadTime / bulletCount);
    }
}
