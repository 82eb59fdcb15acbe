/// <summary>
/// Contract for objects told of a bullet impact, with no arguments.
/// </summary>
public interface BulletImpactListener
{
    void impact();
}
