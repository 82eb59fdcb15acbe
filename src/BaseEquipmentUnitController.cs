/*
 * On death, the equipment disables its 2D collider and reports its unitId and enemy flag as
 * destroyed equipment; the final death step then disables this component.
 */
using UnityEngine;

public class BaseEquipmentUnitController : Character, Dieable
{
    public override void onDie(bool showAnimation = true)
    {
        base.onDie(showAnimation);

        GetComponent<Collider2D>().enabled = false;
        Singleton<GlobalCallbacksManager>.Instance.baseEquipmentDestroyed(unitId, isEnemy);
    }

    public override void onDieFinal()
    {
        base.onDieFinal();
        this.enabled = false;
    }
}
