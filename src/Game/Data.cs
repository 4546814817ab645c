using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's data: the player, the current star and generators, made by Load from storage,
    /// and the ship, satellite and device prefabs of Resources/Prefabs, read once on first use.
    /// </summary>
    public static class Data
    {
        private static Dictionary<string, Ships.ShipData> _ships;
        private static Dictionary<string, Ships.SatelliteData> _satellites;

        /// <summary>
        /// Called after Storage.Manager.Load.
        /// </summary>
        public static void Load()
        {
            FleetGenerator = new FleetGenerator();
            RewardGenerator = new RewardGenerator();
            Player = new Player();
            CurrentStar = new Star(Storage.Manager.Game.CurrentStar);
        }

        public static Player Player { get; private set; }

        public static Star CurrentStar { get; set; }

        public static FleetGenerator FleetGenerator { get; private set; }

        public static RewardGenerator RewardGenerator { get; private set; }

        public static IEnumerable<Ships.ShipData> AllShips
        {
            get { return ShipsById.Values.Where(item => item.Ship.Rarity == Ships.ShipRarity.Common); }
        }

        public static IEnumerable<Ships.ShipData> RareShips
        {
            get { return ShipsById.Values.Where(item => item.Ship.Rarity == Ships.ShipRarity.Rare); }
        }

        public static IEnumerable<Ships.SatelliteData> Satellites
        {
            get { return SatellitesById.Values; }
        }

        /// <summary>
        /// Any ship prefab by name; throws for an unknown one.
        /// </summary>
        public static Ships.ShipData GetShipData(string id)
        {
            return ShipsById[id];
        }

        public static Ships.SatelliteData GetSatelliteData(string id)
        {
            return SatellitesById[id];
        }

        /// <summary>
        /// A device that a module adds to a ship, from Prefabs/Devices; null when there is none.
        /// </summary>
        public static Ships.DeviceSpecification? GetExternalDeviceData(string name)
        {
            var device = Resources.Load<Ships.DeviceSpecificationWrapper>("Prefabs/Devices/" + name);
            return device != null ? device.DeviceSpecification : (Ships.DeviceSpecification?)null;
        }

        private static Dictionary<string, Ships.ShipData> ShipsById
        {
            get
            {
                return _ships ?? (_ships = Resources.LoadAll<Ships.ShipSpecificationWrapper>("Prefabs/Ships")
                    .OrderBy(item => item.name, System.StringComparer.Ordinal).ToDictionary(item => item.name, item => new Ships.ShipData(item)));
            }
        }

        private static Dictionary<string, Ships.SatelliteData> SatellitesById
        {
            get
            {
                return _satellites ?? (_satellites = Resources.LoadAll<Ships.SatelliteSpecificationWrapper>("Prefabs/Satellites")
                    .OrderBy(item => item.name, System.StringComparer.Ordinal).ToDictionary(item => item.name, item => new Ships.SatelliteData(item)));
            }
        }
    }
}
