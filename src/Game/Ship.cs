using System.Collections.Generic;
using System.Linq;
using Game.Module;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A ship of a fleet: its prefab data, experience (which gives the rank), installed modules and
    /// satellites. As an IShipSetup it is the prefab changed by its modules in slot order.
    /// </summary>
    public class Ship : Ships.IShipSetup
    {
        public const int MaxRank = 10;

        /// <summary>Rank r needs ExperiencePerRank * r * r experience.</summary>
        private const float ExperiencePerRank = 100f;
        private const int MaxModules = 5;

        public Ship(Ships.ShipData data)
        {
            Data = data;
            Modules = new List<IModule>();
            SatelliteModules = new List<Satellite>();
        }

        public Ships.ShipData Data { get; private set; }

        public string Id { get { return Data.Ship.Id; } }

        public string Name { get { return LocalizationManager.GetLocalizedString(Data.Ship.Name); } }

        public int Level { get { return Data.Ship.Level; } }

        public Sprite Icon { get { return Data.Ship.Icon; } }

        public float IconScale { get { return Data.Ship.IconScale; } }

        public Sprite Sprite { get { return Data.Ship.Sprite; } }

        public Sprite Shape { get { return Data.Ship.Sprite; } }

        /// <summary>
        /// Model scale below 1.5 is S, below 2.5 M, else L.
        /// </summary>
        public Ships.SizeClass Size
        {
            get
            {
                var scale = Data.Ship.ModelScale;
                return scale < 1.5f ? Ships.SizeClass.S : scale < 2.5f ? Ships.SizeClass.M : Ships.SizeClass.L;
            }
        }

        /// <summary>May hold nulls: a slot's position is its index.</summary>
        public IList<IModule> Modules { get; private set; }

        public IList<Satellite> SatelliteModules { get; private set; }

        public float Experience { get; set; }

        public float LastSavedExperience { get; set; }

        public int Rank
        {
            get { return GetRankByExp(Experience); }
            set { Experience = ExperiencePerRank * value * value; }
        }

        /// <summary>
        /// One module slot at rank 0, one more every two ranks, at most five.
        /// </summary>
        public static int GetModulesCountByRank(int rank)
        {
            return Mathf.Min(MaxModules, 1 + rank / 2);
        }

        public static int GetRankByExp(float experience)
        {
            return Mathf.Min(MaxRank, (int)Mathf.Sqrt(experience / ExperiencePerRank));
        }

        public Ships.ShipSpecification Specification
        {
            get
            {
                var specification = Data.Ship;
                foreach (var module in InstalledModules)
                    module.UpdateShip(ref specification);
                return specification;
            }
        }

        public IEnumerable<Ships.WeaponData> Weapons
        {
            get { return InstalledModules.Aggregate(Data.Weapons, (items, module) => module.UpdateWeapons(items)).ToList(); }
        }

        public IEnumerable<Ships.DeviceData> Devices
        {
            get { return InstalledModules.Aggregate(Data.Devices, (items, module) => module.UpdateDevices(items)).ToList(); }
        }

        public IEnumerable<Ships.DroneBayData> DroneBays
        {
            get { return InstalledModules.Aggregate(Data.DroneBays, (items, module) => module.UpdateDroneBays(items)).ToList(); }
        }

        /// <summary>
        /// The prefab's satellites, then the installed ones scaled by their level.
        /// </summary>
        public IEnumerable<Ships.SatelliteData> Satellites
        {
            get { return Data.Satellites.Concat(SatelliteModules.Where(item => item != null).Select(item => item.Data)).ToList(); }
        }

        private IEnumerable<IModule> InstalledModules
        {
            get { return Modules.Where(item => item != null); }
        }
    }
}
