// Stands in for the Unity engine: UnityEngine.Application.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder named by the environment variable GAME_DATA_PATH (read on each call),
        /// else a folder under the user's home; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fleet-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
