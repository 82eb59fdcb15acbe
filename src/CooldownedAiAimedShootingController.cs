/*
 * Keeps aiming and turning from the aimed base but fires the "shooting" trigger on a cooldown
 * while a target is held.
 */
using UnityEngine;

//Use this during shooting
public class CooldownedAiAimedShootingController : AIAimedShootingManager
{
    [SerializeField]
    private float cooldown;

    private bool attacking;
    private float lastShot;

    public override void newTarget(ShootableTarget target)
    {
        // Skips the base toggling of the shooting bool.
        currentTarget = target;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (currentTarget != null && canAttack())
        {
            lastShot = Time.timeSinceLevelLoad;
            animator.SetTrigger("shooting");
        }
    }


    private bool canAttack()
    {
        // lastShot starts at 0, so the first shot waits until cooldown seconds after level load.
        return lastShot + cooldown < Time.timeSinceLevelLoad;
    }
}
