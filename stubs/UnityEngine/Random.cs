// Stands in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A random number in [0, 1].</summary>
        public static float value { get { return (float)random.NextDouble(); } }
    }
}
