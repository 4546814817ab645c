/*
 * Fires one bullet per Shot call and moves through the barrels in turn. A shot goes ahead only if
 * the platform allows that barrel and enough energy can be drawn. It then spawns a bullet with
 * random angular spread and, when bullets have weight, pushes recoil back onto the ship.
 */
namespace Model { using Model.Bullets;
    using UnityEngine;
    
    public class SingleShotCannon : WeaponBase
    {
        int _currentBarrel;
        float _spread;
        float _weight;

        public SingleShotCannon(IWeaponPlatform platform, Ships.WeaponData data) : base(platform, data)
        {
            _spread = data.Weapon.Spread;
            _weight = data.Weapon.BulletWeight;
        }

        protected override void Shot(IWeaponPlatform ship, BulletFactory factory, float time)
        {            
            var barrelIndex = _currentBarrel;
            // The cursor moves on before the checks below, so a barrel whose shot is refused is
            // skipped rather than retried; with 3 barrels the order is 0, 1, 2, 0.
            _currentBarrel = ++_currentBarrel % Barrels.Count;

            if (!ship.CanShoot(barrelIndex) || !Ship.Energy.TryGet(EnergyConsumption))
                return;

            var barrel = Barrels[barrelIndex];
            barrel.lastShotTime = time;

            // A value in [-0.5, 0.5) times one in [0, 1] keeps the deviation within half of
            // _spread either way, with small deviations more likely than large ones.
            var random = Random.value - 0.5f;
            var rotation = barrel.rotation + random * Random.value * _spread;
            var direction = RotationHelpers.Direction(rotation);

            // The bullet starts out from the barrel along the firing direction by the barrel
            // offset scaled by half the ship size.
            var bullet = factory.Create(ship, barrel.position + direction * barrel.offset * Ship.Size / 2, rotation);
            // Recoil is applied only for a positive bullet weight and only when the factory
            // actually returned a bullet.
            if (_weight > 0 && bullet != null)
            {                
                var recoil = CalculateRecoil(bullet.Velocity, _weight, ship.Velocity, ship.Weight);
                ship.OnImpact(recoil);
            }
            
            ship.OnShoot(barrelIndex);
        }
    }
}
