/*
 * Runs a drone bay that launches drone ships flown by an Ai.Controller. Each Update call drops
 * dead drones and counts down the cooldown. When the bay is active, off cooldown, under capacity
 * and paid for in energy, it builds a drone from the bay's drone data scaled by the bay's
 * multipliers. It places the drone at the bay's mount point, turned with the ship, and hands it to
 * the combat scene. Cleanup drains every tracked drone's hit points, and IsAlive follows the
 * carrying ship's life.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// While active, launches drones (ships flown by Ai.Controller), one per reconstruction time,
    /// each for its energy, up to its capacity alive at once. The drones are lost with their ship.
    /// </summary>
    public class DroneBay : ISubSystem
    {
        public DroneBay(ShipModel ship, Ships.DroneBayData data)
        {
            _ship = ship;
            _data = data;
        }

        public Sprite ControlButtonIcon { get { return _data.DroneBay.ControlButtonIcon; } }

        public bool Active { get; set; }

        public void Update(float deltaTime)
        {
            var spec = _data.DroneBay;
            // Pruning first frees capacity in the same step a drone dies.
            _drones.RemoveAll(item => item.Life <= 0);
            // The cooldown keeps falling while inactive, so the first launch after reactivation
            // can be immediate.
            _cooldown -= deltaTime;
            // TryGet is checked last, so energy is taken only when every other condition already
            // allows a launch.
            if (!Active || _cooldown > 0 || _drones.Count >= spec.Capacity || !_ship.Energy.TryGet(spec.EnergyConsumption))
                return;

            _cooldown = spec.ReconstructionTime;
            // The mount point is in half ship sizes, rotated with the ship; for example, Position
            // (1,0), Size 4 and Rotation 90 give an offset of (0,2).
            var position = _ship.Position + RotationHelpers.Transform(_data.Position * _ship.Size / 2, _ship.Rotation);
            // The drone starts with the ship's side, heading and velocity.
            var drone = new ShipModel(new DroneSetup(_data), _ship.Side, position, _ship.Rotation) { Velocity = _ship.Velocity };
            drone.Controller = new Ai.Controller(drone);
            _drones.Add(drone);
            Combat.Manager.Instance.Scene.Add(drone);
        }

        public void Cleanup()
        {
            // Getting exactly Life clamps each drone's hit points to zero.
            foreach (var drone in _drones)
                drone.HitPoints.Get(drone.Life);
        }

        public bool CanBeUsed { get { return true; } }

        public bool IsAlive { get { return _ship.Life > 0; } }

        /// <summary>
        /// The drone's ship data with the bay's hit point and damage multipliers.
        /// </summary>
        private class DroneSetup : Ships.IShipSetup
        {
            public DroneSetup(Ships.DroneBayData data)
            {
                var specification = data.Drone.Ship;
                // For example, 100 hit points with a multiplier of 1.5 become 150.
                specification.HitPoints = Mathf.RoundToInt(specification.HitPoints * data.DroneBay.HitPointsMultiplier);
                Specification = specification;
                Weapons = data.Drone.Weapons.Select(item =>
                {
                    var weapon = item.Weapon;
                    weapon.Damage *= data.DroneBay.DamageMultiplier;
                    return new Ships.WeaponData(weapon, item.Barrels, item.Color);
                }).ToList();
                Devices = data.Drone.Devices;
                DroneBays = data.Drone.DroneBays;
                Satellites = data.Drone.Satellites;
            }

            public Ships.ShipSpecification Specification { get; private set; }
            public IEnumerable<Ships.WeaponData> Weapons { get; private set; }
            public IEnumerable<Ships.DeviceData> Devices { get; private set; }
            public IEnumerable<Ships.DroneBayData> DroneBays { get; private set; }
            public IEnumerable<Ships.SatelliteData> Satellites { get; private set; }
        }

        private readonly ShipModel _ship;
        private readonly Ships.DroneBayData _data;
        private readonly List<ShipModel> _drones = new List<ShipModel>();
        private float _cooldown;
    }
}
