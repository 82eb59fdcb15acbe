/// <summary>
/// Contract for objects told when a bullet initializes, with no arguments.
/// </summary>
public interface BulletInitializeListener
{
    void initialize();
}
