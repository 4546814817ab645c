// Stand-in for the game services plugin: unlocked achievements are only recorded here.
using System.Collections.Generic;

namespace Plugins
{
    public class GooglePlayFacade
    {
        private static readonly GooglePlayFacade _instance = new GooglePlayFacade();

        public static GooglePlayFacade Instance { get { return _instance; } }

        public readonly HashSet<string> Achievements = new HashSet<string>();

        public void AddAchievement(string achievementId)
        {
            Achievements.Add(achievementId);
        }
    }
}
