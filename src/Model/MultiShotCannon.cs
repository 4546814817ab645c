/*
 * A cannon that fires every ready barrel in one shot. Each barrel pays its own energy. With a
 * positive bullet weight, each bullet pushes back on the platform.
 */
using UnityEngine;

namespace Model
{
    public class MultiShotCannon : WeaponBase
    {
        public MultiShotCannon(IWeaponPlatform platform, Ships.WeaponData data) : base(platform, data)
        {
            _spread = data.Weapon.Spread;
            _weight = data.Weapon.BulletWeight;
        }

        protected override void Shot(IWeaponPlatform ship, BulletFactory factory, float time)
        {
            var fired = false;
            for (var barrelId = 0; barrelId < Barrels.Count; barrelId++)
            {
                // A barrel with no permission or no energy is skipped, and the rest may still
                // fire.
                if (!ship.CanShoot(barrelId) || !Ship.Energy.TryGet(EnergyConsumption))
                {
                    continue;
                }

                var barrel = Barrels[barrelId];

                barrel.lastShotTime = time;

                var rotation = barrel.rotation + (Random.value - 0.5f) * Random.value * _spread;

                // The last argument is false only for the first bullet of this shot and true for
                // each one after.
                var bullet = factory.Create(ship, barrel.position + RotationHelpers.Direction(rotation) * barrel.offset * Ship.Size / 2, rotation, fired);
                fired = true;

                if (_weight > 0 && bullet != null)
                {
                    Vector2 velocity1;
                    Vector2 velocity2;
                    // Recoil is modelled as an elastic collision between a body of the bullet's
                    // weight moving opposite to the bullet and the platform; only the platform's
                    // resulting velocity is applied.
                    Geometry.ElasticCollision(bullet.Position, -bullet.Velocity, _weight, ship.Position, ship.Velocity, ship.Weight, out velocity1, out velocity2);
                    ship.OnImpact(velocity2);
                }

                ship.OnShoot(barrelId);
            }
        }

        private float _weight;

        private float _spread;
    }
}
