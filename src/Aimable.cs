/// <summary>
/// Contract for objects that take an aim value as a float.
/// </summary>
public interface Aimable
{
    void setAim(float aim);
}
