/*
 * On the first target notice, drops a turret as an enemy object through the throwing component's
 * special ability, then runs away if a Flee component exists.
 */
using UnityEngine;

public class EnemyEngineerTurretDrop : MonoBehaviour, NewShootTargetListener
{

    private UnitObjectThrowing throwing;
    private bool activated;

    public void newTarget(ShootableTarget target)
    {
        // The target itself is ignored; activated prevents a second drop.
        if (!activated)
            DropTurret();
    }

    private void Awake()
    {
        throwing = GetComponent<UnitObjectThrowing>();
    }

    private void DropTurret()
    {
        activated = true;
        throwing.SetAsEnemy();
        throwing.doSpecialAbility();
        FleeIfPossible();
    }

    private void FleeIfPossible()
    {
        Flee flee = GetComponent<Flee>();
        if(flee != null)
            flee.RunAway();
    }
}
