/*
 * Repairs instead of damaging. Each entering object whose Repairable reports canRepair is repaired
 * by the damage amount, up to maxRepairTargetsCount per launch. hit is never set, so the bullet
 * always impacts on its third physics step.
 */
using UnityEngine;

public class RepairingBulletController : ExplosionUnitBulletController
{
    private int repairedTargets;
    [SerializeField]
    private int maxRepairTargetsCount = 1;

    public override void initialize(Transform start)
    {
        base.initialize(start);
        repairedTargets = 0;
    }


    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if(impacted || repairedTargets >= maxRepairTargetsCount)
            return;

        Repairable repairable = other.gameObject.GetComponent<Repairable>();
        if (repairable != null && repairable.canRepair())
        {
            repairedTargets++;
            repairable.repair(damage);
        }
    }
}
