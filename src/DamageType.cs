/// <summary>
/// Bullet is zero, so a default DamageType is Bullet; Healing is one.
/// </summary>
public enum DamageType
{
    Bullet = 0,
    Healing
}
