/// <summary>
/// Soundtrack kinds; DEFAULT is zero, so it is the default value.
/// </summary>
public enum SOUNDTRACK_TYPE
{
    DEFAULT,
    METAL
}
