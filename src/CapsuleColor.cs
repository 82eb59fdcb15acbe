/// <summary>
/// Capsule colour enum with a single value, DEFAULT, which is zero.
/// </summary>
public enum CapsuleColor
{
    DEFAULT
}
