using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A weapon on a platform (a ship or a satellite): while active it shoots at its fire rate.
    /// </summary>
    public abstract class WeaponBase : IWeapon
    {
        /// <summary>
        /// A barrel: position relative to the platform, rotation relative to its heading, offset of
        /// the muzzle in half platform sizes, and the time of its last shot.
        /// </summary>
        public class BarrelState
        {
            public Vector2 position;
            public float rotation;
            public float offset;
            public float lastShotTime = float.MinValue;
        }

        protected WeaponBase(IWeaponPlatform platform, Ships.WeaponData data)
        {
            Ship = platform;
            _spec = data.Weapon;
            _factory = new BulletFactory(_spec);
            Barrels = data.Barrels.Select(item => new BarrelState { position = item.Position * platform.Size / 2, rotation = item.Rotation, offset = item.Offset }).ToList();
            Enum.TryParse(_spec.BulletType, out _type);
        }

        /// <summary>The weapon class that the data's WeaponType names.</summary>
        public static IWeapon Create(IWeaponPlatform platform, Ships.WeaponData data)
        {
            return (IWeapon)Activator.CreateInstance(System.Type.GetType("Model." + data.Weapon.WeaponType, true), platform, data);
        }

        public Sprite ControlButtonIcon { get { return _spec.ControlButtonIcon; } }

        public bool Active { get; set; }

        /// <summary>The bullet type: MissileWeapon bullets are aimed ahead of the target.</summary>
        public Ships.WeaponData.TypeValue Type { get { return _type; } }

        public bool IsRelativeVelocity { get { return _spec.IsRelativeVelocity; } }

        public float Velocity { get { return _spec.BulletVelocity; } }

        public void Update(float deltaTime)
        {
            _time += deltaTime;
            if (Active && Ship.Life > 0 && _time - Barrels.Max(item => item.lastShotTime) >= 1 / _spec.FireRate)
                Shot(Ship, _factory, _time);
        }

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return true; } }

        public bool IsAlive { get { return Ship.Life > 0; } }

        protected IWeaponPlatform Ship { get; private set; }

        protected IList<BarrelState> Barrels { get; private set; }

        protected float EnergyConsumption { get { return _spec.EnergyConsumption; } }

        /// <summary>
        /// The impulse that a bullet's shot gives the platform.
        /// </summary>
        protected static Vector2 CalculateRecoil(Vector2 bulletVelocity, float bulletWeight, Vector2 platformVelocity, float platformWeight)
        {
            return (platformVelocity - bulletVelocity) * (bulletWeight * platformWeight / (bulletWeight + platformWeight));
        }

        protected abstract void Shot(IWeaponPlatform ship, BulletFactory factory, float time);

        private readonly Ships.WeaponSpecification _spec;
        private readonly BulletFactory _factory;
        private readonly Ships.WeaponData.TypeValue _type;
        private float _time;
    }
}
