/// <summary>
/// Contract with one flag that turns shooting on or off.
/// </summary>
public interface Shootable
{
    void shoot(bool on);
}
