/// <summary>
/// Death contract; calling onDie without an argument passes true, which shows the animation.
/// </summary>
public interface Dieable
{
    void onDie(bool showAnimation = true);
    void onDieFinal();
}
