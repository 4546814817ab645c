/*
 * Converts an authored ship prefab into runtime data. ShipData copies the specification structs
 * out of the prefab's placeholders and pairs each with its level, position, color or barrels.
 * Weapons have damage and energy use scaled by level, and devices keep the level as a field. Drone
 * bays take the level as capacity and recurse into the drone's own prefab. Satellites wrap their
 * own specification, weapon and barrels. Each list is built once and exposed as a read-only
 * collection.
 */
using System.Linq;
using UnityEngine;
namespace Ships
{
    public class DeviceSpecificationWrapper : MonoBehaviour
    {
        public DeviceSpecification DeviceSpecification;
    }

    public class DroneBaySpecificationWrapper : MonoBehaviour
    {
		public DroneBaySpecification DroneBaySpecification;
    }
    
    public class ShipData
    {
        public readonly ShipSpecification Ship;
        public readonly System.Collections.Generic.IEnumerable<WeaponData> Weapons;
        public readonly System.Collections.Generic.IEnumerable<DeviceData> Devices;
        public readonly System.Collections.Generic.IEnumerable<DroneBayData> DroneBays;
        public readonly System.Collections.Generic.IEnumerable<SatelliteData> Satellites;

        public ShipData(ShipSpecificationWrapper data)
        {
            Ship = data.ShipSpecification;
            // Ship holds a copy of the struct, so setting Id here from the prefab's object name
            // leaves the prefab unchanged.
            Ship.Id = data.name;

            var weaponsList = new System.Collections.Generic.List<WeaponData>();
            foreach(WeaponPlaceHolder weapon in data.Weapons)
            {
                var spec = weapon.Weapon.WeaponSpecification;
                var level = weapon.WeaponLevel;

                // spec is a local struct copy, so the prefab keeps its base values. For example,
                // level 3 turns Damage 10 into 30 and EnergyConsumption 2 into 6.
                spec.Damage *= level;
                spec.EnergyConsumption *= level;
                // Each placeholder index selects an entry of the prefab's shared Barrels array,
                // and ToArray resolves them now. An index outside that array throws.
                weaponsList.Add(new WeaponData(spec, weapon.Barrels.Select(id => data.Barrels[id]).ToArray(), weapon.Color));
            }
            Weapons = weaponsList.AsReadOnly();

            var devicesList = new System.Collections.Generic.List<DeviceData>();
            foreach(DevicePlaceHolder device in data.Devices)
            {
                var spec = device.Device.DeviceSpecification;
                var level = device.DeviceLevel;
                devicesList.Add(new DeviceData(spec, level, device.Position, device.Color));
            }
            Devices = devicesList.AsReadOnly();

			var droneBaysList = new System.Collections.Generic.List<DroneBayData>();
			foreach (DroneBayPlaceHolder droneBay in data.DroneBays)
            {
                var spec = droneBay.DroneBay.DroneBaySpecification;

				// Builds the drone's data recursively, so a drone prefab with its own bays is
				// expanded the same way.
				var drone = new ShipData(droneBay.Drone);
                // The bay placeholder's level becomes the bay capacity.
                spec.Capacity = droneBay.Level;
				droneBaysList.Add(new DroneBayData(spec, drone, droneBay.Position, droneBay.Color));
            }
            DroneBays = droneBaysList.AsReadOnly();


            var satelliteList = new System.Collections.Generic.List<SatelliteData>();
            foreach (var satellite in data.Satellites)
            {
                satelliteList.Add(new SatelliteData(satellite));
            }
            Satellites = satelliteList.AsReadOnly();
        }
    }

    public class DeviceData
    {
		public readonly int Level;
	    /// <summary>
	    /// Position is the only non-readonly field here, so it can be changed after construction.
	    /// </summary>
	    public Vector2 Position;
        public readonly Color Color;
        public readonly DeviceSpecification Device;
        
        public DeviceData(DeviceSpecification device, int level, Vector2 position, Color color)
        {
            Device = device;
            Color = color;
            Position = position;
			Level = level;
        }
    }

    public class WeaponData
    {
        public enum TypeValue { Cannon, MissileWeapon }

        public readonly Color Color;
        public readonly System.Collections.Generic.IEnumerable<Barrel> Barrels;
        public readonly WeaponSpecification Weapon;

        public WeaponData(WeaponSpecification weapon, System.Collections.Generic.IEnumerable<Barrel> barrels, Color color)
        {
            Weapon = weapon;
            Barrels = barrels;
            Color = color;
        }

    }

	public class DroneBayData
    {
        public Vector2 Position;
        public readonly Color Color;
        public readonly DroneBaySpecification DroneBay;
        public readonly ShipData Drone;

		public DroneBayData(DroneBaySpecification droneBay, ShipData drone, Vector2 position, Color color)
        {
            DroneBay = droneBay;
            Drone = drone;
            Color = color;
            Position = position;
        }
    }

    /// <summary>
    /// A satellite is handled as a weapon whose spec, barrels and color come from the satellite
    /// wrapper.
    /// </summary>
    public class SatelliteData : WeaponData
    {
        public readonly string Id;
        public readonly SatelliteSpecification Satellite;
        /// <summary>
        /// Uses the satellite's own barrel array, not the ship's, takes no level scaling, and uses
        /// the wrapper's object name as Id.
        /// </summary>
        public SatelliteData(SatelliteSpecificationWrapper satellite)
            : base(satellite.Weapon.Weapon.WeaponSpecification, satellite.Barrels, satellite.Weapon.Color)
        {
            Satellite = satellite.SatelliteSpecification;
            Id = satellite.name;
        }

        /// <summary>
        /// Builds satellite data directly from parts instead of from a prefab wrapper.
        /// </summary>
        public SatelliteData(string id, SatelliteSpecification satellite, WeaponSpecification weapon, System.Collections.Generic.IEnumerable<Barrel> barrels, Color color)
            : base(weapon, barrels, color)
        {
            Satellite = satellite;
            Id = id;
        }
    }
}
