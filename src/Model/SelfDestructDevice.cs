/*
 * Deals area damage and then destroys its own ship. An Update call with the device active and the
 * ship still alive collects every scene unit on another side whose edge is within Range. It sends
 * each of them a collision carrying Power damage, then empties the ship's hit points. Units of
 * side -1 count as another side too.
 */
using System.Linq;
using Model.Collision;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// When activated the ship blows up: every unit of another side within Range takes Power damage.
    /// </summary>
    public class SelfDestructDevice : IDevice
    {
        public SelfDestructDevice(IShipModel ship, Ships.DeviceData config)
        {
            _ship = ship;
            _spec = config.Device;
        }

        public IShipBehaviour ShipBehaviour { get { return null; } }

        public Sprite ControlButtonIcon { get { return _spec.ControlButtonIcon; } }

        public bool Active { get; set; }

        public float Range { get { return _spec.Range; } }

        public Vector2 Position { get { return _ship.Position; } }

        public float Rotation { get { return _ship.Rotation; } }

        public float Power { get { return _spec.Power; } }

        public float Size { get { return _spec.Size; } }

        public void Update(float deltaTime)
        {
            // The life check stops a ship that is already dead from exploding again.
            if (!Active || _ship.Life <= 0)
                return;

            // The distance test reaches the unit's edge; Range 5 hits a size 2 unit up to 6 away.
            // ToList takes a snapshot before any damage lands.
            var targets = Combat.Manager.Instance.Scene.Units.Where(unit => unit.Side != _ship.Side && (unit.Position - Position).magnitude <= Range + unit.Size / 2).ToList();
            foreach (var unit in targets)
                unit.OnCollision(new Impact { damage = Power });
            // Getting exactly Life clamps hit points to zero, so the ship stops existing.
            _ship.HitPoints.Get(_ship.Life);
        }

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return true; } }

        public bool IsAlive { get { return _ship.Life > 0; } }

        private readonly IShipModel _ship;
        private readonly Ships.DeviceSpecification _spec;
    }
}
