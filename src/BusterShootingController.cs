/*
 * Empties performShoot and shoot so the normal shot does nothing. The special ability calls the
 * base shoot instead, and performSecondShoot fires the base bullet.
 */
using UnityEngine;


    public class BusterShootingController : UnitCooldownedShootingManager, Speciable
    {


	public override void performShoot()
	{
	}

	public override void shoot(bool on)
	{
	}

	public void performSecondShoot()
	{
            base.performShoot();
	}

	public void doSpecialAbility()
	{
            base.shoot(true);
	}


        protected override void showCooldown()
        {
            // Uses the special-ability cooldown indicator, not the normal one.
            BaseUiManager.instance.getUnitControl().showSpecialCooldown(cooldown);
        }

       protected override void setShootAnim()
        {
            animator.SetTrigger("shooting2");
            // Fires "shooting2" and records it as a trigger so clones replay it.
            recorder.recordTriggerAnimation(UnitTriggerAnimationRecord.SHOOTINGTWO);
        }
    }
