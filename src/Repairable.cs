/// <summary>
/// Repair contract: a canRepair query and a repair by a float amount.
/// </summary>
public interface Repairable
{
    bool canRepair();
    void repair(float amount);
}
