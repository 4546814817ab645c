/*
 * A passive device that restores its ship's hit points every frame while the ship is alive. It
 * needs no activation (CanBeUsed is false) and sits at the ship's position. Its reported Power is
 * the missing share of health, so it rises as the ship takes damage.
 */
using Ships;
using UnityEngine;

namespace Model
{
    public class AutoRepairDevice : IDevice
    {
        #region IDevice

        public IShipBehaviour ShipBehaviour { get { return null; } }

        public Sprite ControlButtonIcon { get { return null; } }

        public bool Active { get; set; }

        public float Range { get { return 0; } }

        public Vector2 Position { get { return _ship.Position; } }

        public float Rotation { get { return _ship.Rotation; } }

        /// <summary>
        /// At 70% hit points this reports 1 − 0.7 = 0.3.
        /// </summary>
        public float Power { get { return 1.0f - _ship.HitPoints.Percentage; } }

        public float Size { get; private set; }

        #endregion

        public AutoRepairDevice(IShipModel ship, DeviceData config)
        {
            _ship = ship;
            _power = config.Device.Power;
            Size = config.Device.Size;
        }

        #region ISubSystem

        private float _power;

        private readonly IShipModel _ship;

        /// <summary>
        /// Passes a negated amount to HitPoints.Get, scaled by deltaTime so _power acts as a rate
        /// per second; a dead ship gets nothing.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (_ship.Life <= 0)
            {
                return;
            }

            _ship.HitPoints.Get(-_power * deltaTime);
        }

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return false; } }

        public bool IsAlive { get { return _ship.Life > 0; } }

        #endregion
    }
}
