/// <summary>
/// Contract for objects that can be marked as an enemy with one call.
/// </summary>
public interface ISetEnemy
{
    void SetAsEnemy();
}
