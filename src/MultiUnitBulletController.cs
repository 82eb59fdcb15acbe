/*
 * Launches a fixed set of child bullets from the same start position and passes damage and range
 * multipliers to each one. The container schedules its own deactivation after deinitTimeout
 * without waiting for an impact.
 */
using UnityEngine;

public class MultiUnitBulletController : UnitBulletController
{
    [SerializeField]
    private UnitBulletController[] bullets;

    public override void initialize(Transform start)
    {
        base.initialize(start);

        foreach (var b in bullets)
        {
            b.gameObject.SetActive(true);
            b.transform.position = start.position;
            // Each child keeps its own rotation, because it initializes from its own transform
            // after only the position was changed.
            b.initialize(b.transform);
        }

        Invoke("deinitialize", this.deinitTimeout);
    }
    
    public override void modifyBulletDamage(float modifier)
    {
        base.modifyBulletDamage(modifier);
        foreach (var b in bullets)
        {
            b.modifyBulletDamage(modifier);
        }
    }

    public override void modifyBulletRange(float modifier)
    {
        base.modifyBulletRange(modifier);
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].modifyBulletRange(modifier);
        }
    }

    protected override void deinitialize()
    {
        base.deinitialize();
    }
}
