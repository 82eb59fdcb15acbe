/// <summary>
/// Contract for movement limited between a minimum and a maximum x.
/// </summary>
public interface IBaseMovement
{
    void setBounds(float minX, float maxX);
}
