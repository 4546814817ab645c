using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /// <summary>
    /// What a battle is fought with and for. Both fleets are read once here, so a lazy or random
    /// fleet stays the same for the whole battle.
    /// </summary>
    public class CombatData
    {
        public enum CombatRewardsMode { Default, None }

        public delegate void AchievementsDelegate(bool victory);

        public class CombatFleet
        {
            public CombatFleet(IEnumerable<Ship> ships)
            {
                Ships = ships.ToList();
            }

            public IEnumerable<Ship> Ships { get; private set; }
        }

        public CombatData(IEnumerable<Ship> firstFleet, IEnumerable<Ship> secondFleet, bool isTutorial = false)
        {
            FirstFleet = new CombatFleet(firstFleet);
            SecondFleet = new CombatFleet(secondFleet);
            IsTutorial = isTutorial;
            AllowShipSelection = true;
            StopEnergyRechargingTimer = true;
            ConsumeEnergy = true;
            TimeLimit = DefaultTimeLimit;
            SpecialRewards = Enumerable.Empty<IProduct>();
            MessageBoxes = new Dictionary<Ship, string>();
            Achievements = new AchievementsDelegate[0];
        }

        /// <summary>The player's fleet.</summary>
        public CombatFleet FirstFleet { get; private set; }

        public CombatFleet SecondFleet { get; private set; }

        public bool IsTutorial { get; private set; }

        public bool AllowShipSelection { get; set; }

        public bool NoDefaultRewards { get; set; }

        public IEnumerable<IProduct> SpecialRewards { get; set; }

        public bool EnableAsteroids { get; set; }

        public CombatRewardsMode RewardsMode { get; set; }

        public bool StopEnergyRechargingTimer { get; set; }

        public bool ConsumeEnergy { get; set; }

        /// <summary>Seconds; the battle is lost when they run out. 0 is no limit.</summary>
        public float TimeLimit { get; set; }

        /// <summary>The message shown when a ship enters the battle.</summary>
        public IDictionary<Ship, string> MessageBoxes { get; private set; }

        public IEnumerable<AchievementsDelegate> Achievements { get; private set; }

        public void AddMessageBox(Ship ship, string message)
        {
            MessageBoxes[ship] = message;
        }

        public void SetAchievements(AchievementsDelegate[] achievements)
        {
            Achievements = achievements;
        }

        private const float DefaultTimeLimit = 180;
    }
}
