/// <summary>
/// Contract with separate on/off flags for running left and running right.
/// </summary>
public interface Runnable
{
    void runLeft(bool on);
    void runRight(bool on);
}
