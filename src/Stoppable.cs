/// <summary>
/// Contract for anything that can be told to stop.
/// </summary>
public interface Stoppable
{
    void stop();
}
