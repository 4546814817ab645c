using Model.Collision;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A behaviour that passes everything to its parent, the behaviour below it in the chain.
    /// </summary>
    public abstract class ShipBehaviourBase : IShipBehaviour
    {
        public IShipModel Ship { get; private set; }

        protected IShipBehaviour Parent { get; private set; }

        /// <summary>
        /// Puts the behaviour on the ship above parent; Initialize runs on the first call only.
        /// </summary>
        public void Attach(IShipModel ship, IShipBehaviour parent)
        {
            var first = Ship == null;
            Ship = ship;
            Parent = parent;
            if (first)
                Initialize();
        }

        public virtual bool CanAddBehaviour { get { return Parent.CanAddBehaviour; } }

        public virtual bool UpdateBehaviour(float elapsedTime)
        {
            return true;
        }

        public virtual float Thrust
        {
            get { return Parent.Thrust; }
            set { Parent.Thrust = value; }
        }

        public virtual float? Course
        {
            get { return Parent.Course; }
            set { Parent.Course = value; }
        }

        public virtual ICollisionBehaviour CollisionBehaviour { get { return Parent.CollisionBehaviour; } }

        public virtual void OnBeforeCollision(IUnit other, Vector2 position, float power)
        {
            Parent.OnBeforeCollision(other, position, power);
        }

        protected virtual void Initialize()
        {
        }
    }
}
