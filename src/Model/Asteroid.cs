/*
 * Moves an asteroid in a straight line, with hit points that scale with the square of its size.
 * Process adds the bounce against rigid units to the asteroid's own impact, and OnCollision
 * applies an impact as a velocity change and a loss of hit points.
 */
using Model.Collision;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A rock of no side: it drifts, bounces off ships and other asteroids and breaks under damage.
    /// </summary>
    public class Asteroid : ICombatUnit, ICollisionBehaviour
    {
        public Asteroid(Vector2 position, Vector2 velocity, float size)
        {
            Position = position;
            Velocity = velocity;
            Size = size;
            // Example: size 2 gives 200 hit points and, through Weight, a mass of 4.
            _hitPoints = 50 * size * size;
        }

        public Vector2 Position { get; private set; }

        public float Rotation { get { return 0; } }

        public Vector2 Velocity { get; set; }

        public float Size { get; private set; }

        public float Weight { get { return Size * Size; } }

        public int Side { get { return -1; } }

        public ICollisionBehaviour CollisionBehaviour { get { return this; } }

        public bool Exists { get { return _hitPoints > 0; } }

        public void Update(float deltaTime)
        {
            Position += Velocity * deltaTime;
        }

        public void OnCollision(Impact impact)
        {
            // Dividing by Weight turns impulse into velocity change: an impulse of length 8 on a
            // size-2 asteroid changes its speed by 2.
            Velocity += impact.impulse / Weight;
            _hitPoints -= impact.damage;
        }

        public bool Enabled { get { return true; } }

        public bool OnlyOneTarget { get { return false; } }

        public bool IsRigid { get { return true; } }

        public bool CanInteract(IUnit target)
        {
            return true;
        }

        public void Process(IUnit target, float elapsedTime, ref Impact selfImpact, ref Impact targetImpact)
        {
            // Bullets are not rigid, so they get no bounce here.
            if (!((ICombatUnit)target).CollisionBehaviour.IsRigid)
                return;
            Vector2 impulse, targetImpulse;
            Geometry.ElasticCollision(Position, Velocity, Weight, target.Position, target.Velocity, target.Weight, out impulse, out targetImpulse);
            selfImpact.impulse += impulse;
            selfImpact.damage += impulse.magnitude;
        }

        private float _hitPoints;
    }
}
