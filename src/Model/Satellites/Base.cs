/*
 * The common core of satellites: bodies that trail their ship and carry one weapon. They borrow
 * life, energy, size and weight from the ship. Each barrel has its own ammo count. The weapon asks
 * CanShoot before firing and calls OnShoot after it, which spends one round from that barrel.
 * GetObjectData reports where each barrel is drawn and whether it still has ammo.
 */
using UnityEngine;

namespace Model.Satellites
{
    public abstract class Base : IPhysicalBody, ISubSystem, ISatellite, IWeaponPlatform
    {
        protected Base(IShipModel ship, Ships.SatelliteData config)
        {
            _ship = ship;
            // Barrels are copied into an array so that ammo counts can be indexed in step with
            // them.
            _barrels = System.Linq.Enumerable.ToArray(config.Barrels);
            _ammo = new int[_barrels.Length];
            // Every barrel starts with the same config.Satellite.Ammo rounds.
            for (var i = 0; i < _ammo.Length; i++)
                _ammo[i] = config.Satellite.Ammo;
            _size = config.Satellite.ModelScale;
            ControlButtonIcon = config.Weapon.ControlButtonIcon;
            Position = ship.Position;
            Rotation = ship.Rotation;
            // Created last, after barrels, ammo, position and rotation are set, because the weapon
            // gets this object as its platform.
            _weapon = WeaponBase.Create(this, config);
        }

        #region IPhysicalBody implementaion

        public IUnit Owner { get { return _ship; } }

        public float Life { get { return _ship.Life; } }

        public IResourcePoints Energy { get { return _ship.Energy; } }

        /// <summary>
        /// Weapon recoil and other impulses are added straight to velocity, with no division by
        /// weight.
        /// </summary>
        public void OnImpact(Vector2 impulse)
        {
            Velocity += impulse;
        }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        /// <summary>
        /// Physical size comes from the ship; _size is only the model scale reported for drawing.
        /// </summary>
        public float Size { get { return _ship.Size; } }

        public Vector2 Velocity { get; set; }

        public float AngularVelocity { get; set; }

        public float Weight { get { return _ship.Weight; } }

        #endregion

        #region IDevice implementaion

        public Sprite ControlButtonIcon { get; private set; }

        public bool Active
        {
            get { return _weapon.Active; }
            set { _weapon.Active = value; }
        }

        public virtual void Update(float deltaTime)
        {
            // Velocity eases toward the ship's, and position is then pulled 4 × deltaTime of the
            // way to the ship: at 0.1 s a frame that is 40% of the gap.
            Velocity = Vector2.Lerp(Velocity, _ship.Velocity, 2 * deltaTime);
            Position += Velocity * deltaTime;
            Position = Vector2.Lerp(Position, _ship.Position, 4 * deltaTime);

            // Rotation follows the ship the same way, through angular velocity and then an
            // angle-aware pull.
            AngularVelocity = Mathf.Lerp(AngularVelocity, _ship.AngularVelocity, 2 * deltaTime);
            Rotation += AngularVelocity * deltaTime;
            Rotation = Mathf.LerpAngle(Rotation, _ship.Rotation, 4 * deltaTime);
            _weapon.Update(deltaTime);
        }

        #endregion


        #region ISubSystme

        public bool CanBeUsed { get { return true; } }

        public bool IsAlive { get { return _ship.Life > 0; } }
        
        public void Cleanup()
        {
        }


        #endregion

        #region IWeaponPlatform

        public GameObjectData GetObjectData(int index)
        {
            var barrel = _barrels[index];
            return new GameObjectData
            {
                Position = Position + RotationHelpers.Transform(barrel.Position * Size / 2, Rotation),
                Rotation = barrel.Rotation + Rotation,
                Size = _size,
                Life = (_ammo[index] > 0) ? (float)1 : 0,
            };
        }

        public bool CanShoot(int barrelId)
        {
            return _ammo[barrelId] > 0;
        }

        public void OnShoot(int barrelId)
        {
            // No lower bound is kept here; callers are expected to check CanShoot first.
            _ammo[barrelId]--;
        }

        #endregion

        protected IShipModel Ship { get { return _ship; } }

        protected IWeapon Weapon { get { return _weapon; } }

        protected Ships.Barrel[] Barrels { get { return _barrels; } }

        private float _time;

        private float _size;

        private readonly Ships.Barrel[] _barrels;

        private readonly int[] _ammo;

        private readonly IShipModel _ship;

        private readonly IWeapon _weapon;
    }
}
