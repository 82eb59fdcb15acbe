/*
 * Shoots on a timer instead of on target changes. Whenever a target is set and the cooldown has
 * passed, FixedUpdate fires the "shooting" trigger, or sets a bool that clears itself after
 * shootingOffTimeout.
 */
using UnityEngine;

//Use this during shooting
public class CooldownedAIShootingController : AIShootingManager
{
    [SerializeField]
    private float cooldown;

    private bool attacking;
    private float lastShot;

    [SerializeField]
    private bool shootingAnimatorIsBool;
    [SerializeField]
    private float shootingOffTimeout;

    public override void newTarget(ShootableTarget target)
    {
        // Only stores the target, so the base start and stop shooting are never called.
        currentTarget = target;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (currentTarget != null && canAttack())
        {
            lastShot = Time.timeSinceLevelLoad;
            if (!shootingAnimatorIsBool)
                animator.SetTrigger("shooting");
            else
            {
                animator.SetBool("shooting", true);
                // Cancels the pending reset so each shot restarts the timeout.
                CancelInvoke("cancelShooting");
                Invoke("cancelShooting", shootingOffTimeout);
            }
        }
    }

    private void cancelShooting()
    {
        animator.SetBool("shooting", false);
    }

    private bool canAttack()
    {
        // The shot must come strictly after the cooldown: with cooldown 2 and a shot at 10, the
        // next comes after 12.
        return lastShot + cooldown < Time.timeSinceLevelLoad;
    }
}
