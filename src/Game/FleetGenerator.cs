/*
 * Builds enemy ships for normal, survival and boss fights, and computes ship and fleet power. Each
 * generator mixes the game seed, read once at construction, with a per-call seed, so the same
 * arguments reproduce the same ships. The fleet methods are lazy iterators that draw from the
 * random source only as they are enumerated. Candidate ship data comes from LimitByLevel, and
 * UpgradeShip then raises rank and adds random enemy modules until the ship is close to the wanted
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Module.Internal;
using Game.Storage;
using UnityEngine;

namespace Game
{
    public class FleetGenerator
    {
        private const int MaxFleetSize = 12;
        private const int SurvivalFleetSize = 100;
        
        private readonly int _seed;
        private readonly bool _easyMode;
        /// <summary>
        /// Scratch buffer reused by every LimitByLevel call on this instance; it only grows, and
        /// only the entries written by the current call are read back.
        /// </summary>
        private readonly List<Ships.ShipData> _limitByLevelTemp = new List<Ships.ShipData>();

        private const int MaxModules = 5;
        private const int MaxModuleLevel = 150;

        public FleetGenerator()
        {
            _seed = Storage.Manager.Game.Seed;
            _easyMode = Storage.Manager.Game.EasyMode;
        }

        /// <summary>
        /// Yields 100 ships whose target level climbs from DefaultShipLevel(level) to about 25
        /// times that. For level 4 the base is 16, ship 0 targets 16, and ship 99 targets 16 +
        /// 16*25*99/100 = 412. The first three always come from the faction; after that roughly one
        /// ship in ten is taken from all ships with no level filter.
        /// </summary>
        public IEnumerable<Ship> GenerateSurvivalFleet(int level, int faction, int seed)
        {
            var shipMinLevel = DefaultShipLevel(level);
            const int levelFactor = 25;

            System.Random random = new System.Random(_seed + seed);
            var allships = Data.AllShips.ToArray();
            var ships = allships.Where(item => item.Ship.Faction == faction).ToArray();
            
            for (int i = 0; i < SurvivalFleetSize; ++i)
            {
                int shipLevel = shipMinLevel + shipMinLevel * levelFactor * i / SurvivalFleetSize;
                var shipData = i < 3 || random.Next(10) > 0
                    ? LimitByLevel(ships, shipLevel).RandomElements(1, random).First()
                    : allships[random.Next(allships.Length)];
                Ship ship = new Ship(shipData);
                yield return UpgradeShip(ship, shipLevel, random);
            }
        }
        
        /// <summary>
        /// Yields 1 + min(level/3, random 6 to 11) ships at or below the target level, from the
        /// given faction or from any faction when faction is negative, and upgrades those below it.
        /// Level 9 gives 4 ships; level 30 gives 7 to 11.
        /// </summary>
        public IEnumerable<Ship> GenerateFleet(int level, int faction, int seed)
        {
            var shipLevel = DefaultShipLevel(level);

            System.Random random = new System.Random(_seed + seed);
            Ships.ShipData[] ships = LimitByLevel(Data.AllShips.Where(item => faction < 0 || item.Ship.Faction == faction), shipLevel).ToArray();
            int count = 1+Mathf.Min(level / 3, random.Next(6, MaxFleetSize));
            for (int i = 0; i < count; ++i)
            {
                Ship ship = new Ship(ships[random.Next(ships.Length)]);
                if (ship.Level < shipLevel)
                {
                    ship = UpgradeShip(ship, shipLevel, random);
                }
                yield return ship;
            }
        }

        /// <summary>
        /// Above level 2, an escort from GenerateFleet at half level comes first, then each rare
        /// faction ship at or below level joins with a one-in-three chance. The boss is a random
        /// faction prefab with a BossModule of level/2, or level/4 in easy mode, capped at 150;
        /// level 40 gives module level 20.
        /// </summary>
        public IEnumerable<Ship> GenerateBossFleet(int level, int faction, int seed)
        {
            System.Random random = new System.Random(_seed + seed);
            if (level > 2)
            {
                foreach (Ship ship in GenerateFleet(level / 2, faction, seed))
                {
                    yield return ship;
                }
                foreach (var data in LimitByLevel(Data.RareShips.Where(item => item.Ship.Faction == faction), level))
                {
                    if (random.Next(3) == 0)
                    {
                        yield return new Ship(data);
                    }
                }
            }
            
            IEnumerable<Ships.ShipSpecificationWrapper> items = Resources.LoadAll<Ships.ShipSpecificationWrapper>("Prefabs/Ships/Bosses").Where(item => item.ShipSpecification.Faction == faction);
            Ship boss = new Ship(new Ships.ShipData(items.ElementAt(random.Next(items.Count()))));
            var moduleLevel = Mathf.Min(MaxModuleLevel, _easyMode ? level / 4 : level / 2);
            boss.Modules.Add(new BossModule { Level = moduleLevel });
            yield return boss;
        }

        /// <summary>
        /// Picks one ship from regular and rare data limited by power, seeded by the star id so a
        /// star always gets the same ship; UpgradeShip changes this same instance.
        /// </summary>
        public Ship GetRandomShip(int power, int starId)
        {
            var seed = new System.Random(_seed + starId);
            
            var data = LimitByLevel(Data.AllShips.Concat(Data.RareShips), power).RandomElements(1, seed).First();
            
            var ship = new Ship(data);
            UpgradeShip(ship, power, seed);
            
            return ship;
        }

        public static int CalculatePower(IEnumerable<Ship> fleet)
        {
            int result = 0;
            foreach (var item in fleet)
            {
                if (item == null)
                {
                    continue;
                }
                
                result += CalculatePower(item);
            }
            return result;
        }
        
        public static int CalculatePower(Ship ship)
        {
            // Rank scales power from 1x at rank 0 to 2x at MaxRank, each installed module
            // multiplies it further, and satellite threat is added after scaling. Example: level
            // 50 at MaxRank with a level-10 BossModule gives 50 * 2 * 2 = 200 plus threat.
            float powerMultiplier = (float)(Ship.MaxRank + ship.Rank)/Ship.MaxRank;
            foreach (var module in ship.Modules)
            {
                if (module == null)
                {
                    continue;
                }
                
                powerMultiplier *= module.CalculatePowerMultiplier(ship.Data);
            }

            int satellitesThreat = 0;
            foreach (var satellite in ship.SatelliteModules)
            {
                if (satellite == null)
                {
                    continue;
                }
                satellitesThreat += satellite.ThreatLevel;
            }

            return Mathf.RoundToInt(ship.Level*powerMultiplier + satellitesThreat);
        }

        /// <summary>
        /// min(level², 6·level) squares up to level 6 and grows linearly after that: level 4 gives
        /// 16, level 10 gives 60, halved in easy mode.
        /// </summary>
        private int DefaultShipLevel(int level)
        {
            int shipLevel = Mathf.Min(level*level, level*6);
            return _easyMode ? shipLevel / 2 : shipLevel;
        }
        
        /// <summary>
        /// Jitters the target by up to a quarter either way, with no jitter below 4, then covers
        /// the gap first with rank and then with modules.
        /// </summary>
        private Ship UpgradeShip(Ship ship, int requiredLevel, System.Random random)
        {
            // Randomize level a bit
            requiredLevel += random.Next(-requiredLevel/4, requiredLevel/4);
            int shipLevel = ship.Level;
            // Rank covers the gap as a fraction of the base level, and each rank adds base/MaxRank
            // levels. Example: base 10 with target 30 clamps rank to MaxRank, so the level becomes
            // 20 and a 1.5 multiplier is left for modules.
            int rank = Mathf.Clamp(Ship.MaxRank*(requiredLevel - shipLevel)/shipLevel, 0, Ship.MaxRank);
            shipLevel += shipLevel*rank/Ship.MaxRank;
            ship.Rank = rank;
            float extraLevelMultiplier = (float)requiredLevel/shipLevel;
            // A ship within 10% of the target gets no modules.
            if (extraLevelMultiplier < 1.1f)
            {
                return ship;
            }
            // Spreads the remaining multiplier over MaxModules modules as one per-module level;
            // for 1.5 this is round(100*(1.5^0.2 - 1)) = 8.
            int moduleLevel = Mathf.Max(1, Mathf.RoundToInt(100f*(Mathf.Pow(extraLevelMultiplier, 1f/MaxModules) - 1f)));
            // Rare enemy module types join the pool only when a multiplier of 5 or more is still
            // missing.
            IEnumerable<Type> types = extraLevelMultiplier < 5 ? ModuleClassification.CommonEnemyModules : ModuleClassification.CommonEnemyModules.Concat(ModuleClassification.RareEnemyModules);
            foreach (Type module in types.RandomElements(5, random).ToArray())
            {
                // Randomize module level a bit
                int level = Mathf.Clamp(moduleLevel + random.Next(-moduleLevel/4, moduleLevel/4), 1, MaxModuleLevel);
                var m = ModuleExtension.CreateInstance(module, level);
                ship.Modules.Add(m);
                // Each added module's own multiplier is taken off the remainder, and adding stops
                // once the ship is within 10%.
                extraLevelMultiplier /= m.CalculatePowerMultiplier(ship.Data);
                if (extraLevelMultiplier < 1.1f)
                {
                    break;
                }
            }
            return ship;
        }

        private IEnumerable<Ships.ShipData> LimitByLevel(IEnumerable<Ships.ShipData> ships, int level)
        {
            // Returns ships whose level is not higher than the passed one,
            // followed by the ships with the lowest level.

            int min = Int32.MaxValue;
            // min tracks the smallest shipLevel - level seen, which belongs to the lowest-level
            // ships, and the buffer holds every ship tied at it. Those ships are yielded after the
            // filtered ones even if already yielded, so levels 5, 8 and 20 against 10 give 5, 8,
            // 5, and against 3 give only 5. A non-empty input therefore never gives an empty
            // result.
            int index = 0;
            int tempSize = _limitByLevelTemp.Count;
            foreach (var item in ships)
            {
                var ship = item.Ship;
                var shipLevel = ship.Level;
                if (shipLevel <= level)
                {
                    yield return item;
                }
                int delta = shipLevel - level;
                if (delta > min)
                {
                    continue;
                }
                if (delta < min)
                {
                    min = delta;
                    index = 0;
                }
                if (index >= tempSize)
                {
                    _limitByLevelTemp.Add(item);
                    ++index;
                    ++tempSize;
                }
                else
                {
                    _limitByLevelTemp[index++] = item;
                }
            }
            
            for (int i = 0; i < index; ++i)
            {
                yield return _limitByLevelTemp[i];
            }
        }
    }
}
