/*
 * A cannon that fires one barrel per shot in rotation and aims it at the scene's enemy. For
 * missile weapons it leads the target using the target's velocity, taken relative to the
 * platform's velocity when IsRelativeVelocity is set. Otherwise it aims straight at the target.
 * Random spread is added after aiming.
 */
using System.Linq;
using UnityEngine;

namespace Model
{
    public class AutoTargetCannon : WeaponBase
    {
        public AutoTargetCannon(IWeaponPlatform platform, Ships.WeaponData data) : base(platform, data)
        {
            _spread = data.Weapon.Spread;
            _advanceShot = Type == Ships.WeaponData.TypeValue.MissileWeapon;
        }

        protected override void Shot(IWeaponPlatform ship, BulletFactory factory, float time)
        {
            var target = Combat.Manager.Instance.Scene.GetEnemy(Ship.Owner);
            var barrelId = _currentBarrel;
            // The index moves on before the checks below, so a refused shot still passes to the
            // next barrel: with 3 barrels it goes 0, 1, 2, 0.
            _currentBarrel = ++_currentBarrel % (Barrels.Count);

            if (!ship.CanShoot(barrelId) || !Ship.Energy.TryGet(EnergyConsumption))
            {
                return;
            }

            var heh = Barrels[barrelId];
            heh.lastShotTime = time;
            // World-space muzzle point, used only for aiming; the factory below gets the barrel's
            // local position.
            var baret = Ship.Position + RotationHelpers.Transform(heh.position, Ship.Rotation);
            float rotation;
            if (target == null)
            {
                // With no target the barrel points along the ship's own heading.
                rotation = 0;
            }
            else if (_advanceShot)
            {
                var relativeVelocity = IsRelativeVelocity ? target.Velocity - ship.Velocity : target.Velocity;
                Vector2 position;
                float time2;
                // Falls back to the target's current position when no intercept point is found.
                if (!Geometry.GetTargetPosition(target.Position, relativeVelocity, baret, Velocity, out position, out time2))
                {
                    position = target.Position;
                }
                rotation = RotationHelpers.Angle(position - baret) - Ship.Rotation;
            }
            else
            {
                rotation = RotationHelpers.Angle(target.Position - baret) - Ship.Rotation;
            }
            // The aimed angle is stored on the barrel before spread, so only the bullet gets the
            // random offset.
            heh.rotation = rotation;
            // The product of two random values keeps the offset within ±spread/2 and biases it
            // toward zero; spread 10 gives at most ±5 degrees.
            rotation += (Random.value - 0.5f) * Random.value * _spread;

            factory.Create(ship, heh.position + RotationHelpers.Direction(rotation) * heh.offset * Ship.Size / 2, rotation, false);
            ship.OnShoot(barrelId);
        }

        private bool _advanceShot;

        private int _currentBarrel;

        private float _spread;
    }
}
