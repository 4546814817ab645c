using UnityEngine;

namespace Model
{
    /// <summary>
    /// Takes up to Power damage of each hit in place of the hull, for EnergyConsumption energy per
    /// point taken; a hit whose cost the ship's energy cannot pay goes through whole.
    /// </summary>
    public class EnergyShieldDevice : IDevice
    {
        public EnergyShieldDevice(IShipModel ship, Ships.DeviceData config)
        {
            _ship = ship;
            _spec = config.Device;
        }

        public IShipBehaviour ShipBehaviour { get { return null; } }

        public Sprite ControlButtonIcon { get { return null; } }

        public bool Active { get; set; }

        public float Range { get { return 0; } }

        public Vector2 Position { get { return _ship.Position; } }

        public float Rotation { get { return _ship.Rotation; } }

        public float Power { get { return _spec.Power; } }

        public float Size { get { return _spec.Size; } }

        /// <summary>Returns the damage that the shield lets through.</summary>
        public float Absorb(float damage)
        {
            var absorbed = Mathf.Min(damage, Power);
            return _ship.Energy.TryGet(absorbed * _spec.EnergyConsumption) ? damage - absorbed : damage;
        }

        public void Update(float deltaTime)
        {
        }

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return false; } }

        public bool IsAlive { get { return _ship.Life > 0; } }

        private readonly IShipModel _ship;
        private readonly Ships.DeviceSpecification _spec;
    }
}
