namespace Game
{
    /// <summary>
    /// The achievements that battles unlock, handed to CombatData.SetAchievements.
    /// </summary>
    public static class Achievements
    {
        public const string TutorialAchievementId = "YOUR_TUTORIAL_ACHIEVEMENT_ID";

        public static void TutorialAchievementsDelegate(bool victory)
        {
            if (victory)
                Plugins.GooglePlayFacade.Instance.AddAchievement(TutorialAchievementId);
        }
    }
}
