/*
 * A satellite that trails its ship, turns toward the scene's enemy and keeps updating its weapon.
 * It supports a single barrel. It replaces the base movement, so it does not follow the ship's
 * rotation. It turns toward the target at a capped rate.
 */
using System;
using System.Linq;
using Combat;
using UnityEngine;

namespace Model.Satellites
{
    public class AutoTarget : Base
    {
        public AutoTarget(IShipModel ship, Ships.SatelliteData config) :
            base(ship, config)
        {
            // Only Barrels[0] is used for aiming, so configs with more than one barrel are
            // rejected.
            if (config.Barrels.Count() > 1)
            {
                throw new ArgumentException();
            }
        }

        public override void Update(float deltaTime)
        {
            Velocity = Vector2.Lerp(Velocity, Ship.Velocity, 2 * deltaTime);
            Position += Velocity * deltaTime;
            Position = Vector2.Lerp(Position, Ship.Position, 4 * deltaTime);

            // The delay starts at 0, so the first Update picks a target; after that the target is
            // looked up again about once a second.
            if (_targetUpdateDelay <= 0)
            {
                _targetUpdateDelay = 1.0f;
                _target = Manager.Instance.Scene.GetEnemy(Ship);
            }

            float targetAngle;
            if (_target == null)
            {
                targetAngle = 0;
            }
            else if (Weapon.Type == Ships.WeaponData.TypeValue.MissileWeapon)
            {
                var relativeVelocity = Weapon.IsRelativeVelocity ? _target.Velocity - Velocity : _target.Velocity;
                // For missiles the lead is computed from the muzzle point, but the angle below is
                // measured from the satellite's centre.
                var barrel = Position + RotationHelpers.Transform(Barrels[0].Position * Size / 2, Rotation);
                Vector2 position;
                float time;
                if (!Geometry.GetTargetPosition(_target.Position, relativeVelocity, barrel, Weapon.Velocity, out position, out time))
                {
                    position = _target.Position;
                }
                targetAngle = RotationHelpers.Angle(position - Position);
            }
            else
            {
                targetAngle = RotationHelpers.Angle(_target.Position - Position);
            }
            // Turns at most 180 degrees per second toward the target angle.
            Rotation = Mathf.MoveTowardsAngle(Rotation, targetAngle, 180 * deltaTime);
            Weapon.Update(deltaTime);
            _targetUpdateDelay -= deltaTime;
        }

        private float _targetUpdateDelay;

        private IUnit _target;
    }
}
