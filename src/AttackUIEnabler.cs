/// <summary>
/// Shows or hides the attack UI by switching its own GameObject on or off.
/// </summary>
public class AttackUIEnabler : UnityEngine.MonoBehaviour, IUnitAttackUI {
    public void setEnabled(bool enabled) {
        gameObject.SetActive(enabled);
    }
}
