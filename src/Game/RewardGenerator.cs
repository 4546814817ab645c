using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Rewards and shop goods for a star's level, drawn from the game seed plus the given seed, so
    /// equal inputs give equal items.
    /// </summary>
    public class RewardGenerator
    {
        private readonly int _seed;

        public RewardGenerator()
        {
            _seed = Storage.Manager.Game.Seed;
        }

        /// <summary>
        /// Credits growing with the step, and a module.
        /// </summary>
        public IEnumerable<IProduct> GetChallengeReward(int level, int step, int seed)
        {
            return new[] { new MoneyItem(DefaultCredits(level) * (step + 1)), GetRandomCommonModule(level + step, seed + step) };
        }

        /// <summary>
        /// A ship of the faction no higher than the level allows (the lowest ones when none is).
        /// </summary>
        public IProduct GetRandomFactionShip(int level, int faction, int seed)
        {
            var maxLevel = Mathf.Min(level * level, level * 6);
            var ships = Data.AllShips.Where(item => item.Ship.Faction == faction).ToList();
            var minLevel = ships.Min(item => item.Ship.Level);
            var allowed = ships.Where(item => item.Ship.Level <= Mathf.Max(minLevel, maxLevel));
            return new ShipItem(allowed.RandomElements(1, new System.Random(_seed + seed)).First());
        }

        public IProduct GetRandomCommonModule(int level, int seed)
        {
            return GetRandomCommonModules(level, 1, seed, Factions.Undefined).First();
        }

        /// <summary>
        /// Distinct module types of the faction (any faction for a negative one) at the level's
        /// module level.
        /// </summary>
        public IEnumerable<IProduct> GetRandomCommonModules(int level, int count, int seed, int faction)
        {
            var types = ModuleClassification.FactionCommonModules(faction).RandomElements(count, new System.Random(_seed + seed));
            return types.Select(type => (IProduct)new ModuleItem(type.CreateInstance(ModuleLevel(level)))).ToList();
        }

        public int DefaultCredits(int level)
        {
            return 50 + 2 * level * level;
        }

        /// <summary>
        /// The highest module level that can be made in the workshop at a star of this level.
        /// </summary>
        public int DefaultModuleUpgradeLevel(int level)
        {
            return Mathf.Max(5, level);
        }

        private static int ModuleLevel(int level)
        {
            return Mathf.Max(1, level / 2);
        }
    }
}
