/// <summary>
/// Byte codes that tag network events: latency pings, runnable messages and behaviour messages.
/// </summary>
public class mNetworkEventCode {
    public const byte REFRESH_LATENCY = 0;
    public const byte RUNNABLE_MESSAGE = 1;
    public const byte BEHAVIOUR_MESSAGE = 2;
}
