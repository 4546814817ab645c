/*
 * Bounces a ship off rigid units of other sides and turns the size of the bounce into damage to
 * the ship itself. Before the impact is added, the owning behaviour is told where the contact is
 * and how hard it was.
 */
using UnityEngine;

namespace Model.Collision
{
    /// <summary>
    /// A ship's collisions: it meets units of other sides and bounces off rigid ones, taking damage
    /// equal to the impulse.
    /// </summary>
    public class ShipCollisionBehaviourBase : ICollisionBehaviour
    {
        public ShipCollisionBehaviourBase(IShipBehaviour owner)
        {
            _owner = owner;
        }

        public bool Enabled { get { return true; } }

        public bool OnlyOneTarget { get { return false; } }

        public bool IsRigid { get { return true; } }

        public bool CanInteract(IUnit target)
        {
            return ((ICombatUnit)target).Side != _owner.Ship.Side;
        }

        public virtual void Process(IUnit target, float elapsedTime, ref Impact selfImpact, ref Impact targetImpact)
        {
            var ship = _owner.Ship;
            if (!((ICombatUnit)target).CollisionBehaviour.IsRigid)
                return;

            Vector2 impulse, targetImpulse;
            Geometry.ElasticCollision(ship.Position, ship.Velocity, ship.Weight, target.Position, target.Velocity, target.Weight, out impulse, out targetImpulse);
            var power = impulse.magnitude;
            // A zero impulse gives no callback and no damage.
            if (power <= 0)
                return;

            // The point is the midpoint of the two centres, and power / Weight is the ship's
            // change in speed: an impulse of 6 on a ship of weight 3 passes 2.
            _owner.OnBeforeCollision(target, (ship.Position + target.Position) / 2, power / ship.Weight);
            selfImpact.impulse += impulse;
            selfImpact.damage += power;
        }

        private readonly IShipBehaviour _owner;
    }
}
