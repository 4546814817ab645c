// Stands in for the Unity engine: UnityEngine.Debug (writes to standard error).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }
}
