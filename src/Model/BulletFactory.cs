using Model.Bullets;

namespace Model
{
    /// <summary>
    /// Fires a weapon's bullets into the battle.
    /// </summary>
    public class BulletFactory
    {
        public BulletFactory(Ships.WeaponSpecification spec)
        {
            _spec = spec;
        }

        /// <summary>
        /// position and rotation are relative to the platform; a silent bullet (the rest of a volley)
        /// does not play the fire sound again.
        /// </summary>
        public Bullet Create(IWeaponPlatform platform, UnityEngine.Vector2 position, float rotation, bool silent = false)
        {
            rotation += platform.Rotation;
            var velocity = RotationHelpers.Direction(rotation) * _spec.BulletVelocity;
            if (_spec.IsRelativeVelocity)
                velocity += platform.Velocity;

            var bullet = new Bullet(platform.Owner, platform.Position + RotationHelpers.Transform(position, platform.Rotation), rotation, velocity, _spec);
            Combat.Manager.Instance.Scene.Add(bullet);
            if (!silent && SoundManager.Instance != null)
                SoundManager.Instance.Play(_spec.FireSound);
            return bullet;
        }

        private readonly Ships.WeaponSpecification _spec;
    }
}
