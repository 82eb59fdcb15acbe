/// <summary>
/// Contract for objects that adjust themselves to a given unit level.
/// </summary>
public interface IUnitLevelScalable
{
    void setLevel(int level);
}
