/*
 * Skips each single shot of the cooldown-based shooter while the sibling GiantUnitMovement reports
 * it is stopped. Otherwise the base shot runs.
 */
using UnityEngine;

public class GiantShootingController : UnitCooldownedShootingManager
{

    private GiantUnitMovement movement;

    protected override void Awake()
    {
        base.Awake();

        movement = GetComponent<GiantUnitMovement>();
    }

    protected override void shootOnce()
    {
        if(movement.isStopped())
        {
            return;
        }

        base.shootOnce();
    }
}
