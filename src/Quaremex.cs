/// <summary>
/// The game logger under another name; hands on to TelraTia.Debudge.
/// </summary>
public static class Quaremex
{
    public static void LogError(object message)
    {
        TelraTia.Debudge.LogError(message);
    }
}
