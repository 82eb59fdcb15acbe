/// <summary>
/// Contract for objects told when a new shoot target is chosen.
/// </summary>
public interface NewShootTargetListener
{
    void newTarget(ShootableTarget target);
}
