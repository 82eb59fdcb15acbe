/// <summary>
/// Contract for attack UI that can be switched on or off.
/// </summary>
public interface IUnitAttackUI
{
    void setEnabled(bool on);
}
