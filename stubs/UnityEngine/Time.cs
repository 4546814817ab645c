// Stands in for the Unity engine: UnityEngine.Time, advanced by Engine.Update (simulated, not wall-clock).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            time += delta;
            realtimeSinceStartup += delta;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0;
        }
    }
}
