/// <summary>
/// Sends each message to the engine's log through Debug.Log.
/// </summary>
public static class Trace
{
    public static void Log(string message)
    {
        UnityEngine.Debug.Log(message);
    }
}
