/*
 * Moves a bullet in a straight line while tracking its time alive and distance flown, and reports
 * it gone through Exists once it hits, outlives its lifetime or passes its range. Side is taken
 * from the owner, which must be an ICombatUnit or the cast throws.
 */
using Model.Collision;
using UnityEngine;

namespace Model.Bullets
{
    /// <summary>
    /// A bullet flies straight until it hits a unit of another side, or its lifetime or range ends.
    /// </summary>
    public class Bullet : ICombatUnit, ICollisionBehaviour
    {
        public Bullet(IUnit owner, Vector2 position, float rotation, Vector2 velocity, Ships.WeaponSpecification spec)
        {
            Side = ((ICombatUnit)owner).Side;
            Position = position;
            Rotation = rotation;
            Velocity = velocity;
            _spec = spec;
        }

        public Vector2 Position { get; private set; }

        public float Rotation { get; private set; }

        public Vector2 Velocity { get; set; }

        public float Size { get { return _spec.BulletSize; } }

        public float Weight { get { return _spec.BulletWeight; } }

        public int Side { get; private set; }

        public ICollisionBehaviour CollisionBehaviour { get { return this; } }

        public bool Exists { get { return !_spent && _time < _spec.BulletLifeTime && _distance < _spec.BulletMaxRange; } }

        public void Update(float deltaTime)
        {
            Position += Velocity * deltaTime;
            _time += deltaTime;
            // Distance grows by speed times step: a velocity of (3, 4) over 0.1 seconds adds 0.5.
            _distance += Velocity.magnitude * deltaTime;
        }

        public void OnCollision(Impact impact)
        {
            // A contact that carries no damage leaves the bullet flying.
            if (impact.damage > 0)
                _spent = true;
        }

        public bool Enabled { get { return true; } }

        public bool OnlyOneTarget { get { return true; } }

        public bool IsRigid { get { return false; } }

        public bool CanInteract(IUnit target)
        {
            // Bullets never meet each other or units of their own side.
            return !(target is Bullet) && ((ICombatUnit)target).Side != Side;
        }

        public void Process(IUnit target, float elapsedTime, ref Impact selfImpact, ref Impact targetImpact)
        {
            targetImpact.damage += _spec.Damage;
            // Marking the bullet spent here makes Exists false after its first hit.
            _spent = true;
        }

        private readonly Ships.WeaponSpecification _spec;
        private bool _spent;
        private float _time;
        private float _distance;
    }
}
