using UnityEngine;

//special script for performing special ability of Medic while on tutorial level
public class MedicAIThrowingController : MonoBehaviour, NewShootTargetListener {

    /// <summary>
    /// Uses the special ability once, on the first target, then disables itself.
    /// </summary>
    public void newTarget(ShootableTarget target) {
        if (!this.enabled) return;
        GetComponent<UnitObjectThrowing>().doSpecialAbility();
        this.enabled = false;
    }
}
