/*
 * A device behaviour for a tutorial target ship. It keeps the ship moving with full thrust on a
 * course 90 degrees from its facing, and it ignores any attempt to set course or thrust. It also
 * wraps the ship's collision behaviour so the ship hits either only ships or only non-ships. Power
 * decides which.
 */
using Model.Collision;
using UnityEngine;

namespace Model
{
    public class TutorialTargetDevice : ShipBehaviourBase, IDevice
    {
        #region IDevice

        public IShipBehaviour ShipBehaviour { get { return this; } }

        public Sprite ControlButtonIcon { get; private set; }

        public float EnergyConsumption { get { return 0; } }

        public bool Active { get; set; }

        public float Range { get { return 0; } }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        public float Power { get; set; }

        public float Size { get; set; }

        #endregion

        #region ISubSystem

        public void Update(float deltaTime)
        {
        }

        public bool IsAlive { get { return true; } }

        #endregion

        #region ShipImstance

        /// <summary>
        /// Always reports a course 90 degrees off the ship's current rotation, so the course keeps
        /// turning with the ship; writes are dropped.
        /// </summary>
        public override float? Course
        {
            get
            {
                return _ship.Rotation + 90;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always full thrust; writes are dropped.
        /// </summary>
        public override float Thrust
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        #endregion

        private IShipModel _ship;

        public TutorialTargetDevice(IShipModel ship, Ships.DeviceData config)
        {
            _ship = ship;
            Power = config.Device.Power;
        }

        private Model.Collision.ICollisionBehaviour _collisionBehaviour;

        /// <summary>
        /// Delegates everything to the parent behaviour but narrows which targets it may interact
        /// with.
        /// </summary>
        private class TutorialTargetCollisionBehaviour : ICollisionBehaviour
        {
            private bool _canHitShips;
            private ICollisionBehaviour _parent;

            public TutorialTargetCollisionBehaviour(ICollisionBehaviour parent, bool canHitShips)
            {
                _canHitShips = canHitShips;
                _parent = parent;
            }

            public bool Enabled { get { return _parent.Enabled; } }

            public bool OnlyOneTarget { get { return _parent.OnlyOneTarget; } }

            public bool IsRigid { get { return _parent.IsRigid; } }

            public bool CanInteract(IUnit target)
            {
                // With _canHitShips true only ships pass; with it false only non-ship units pass.
                return _parent.CanInteract(target) && (_canHitShips == (target is IShipModel));
            }

            public void Process(IUnit target, float elapsedTime, ref Impact selfImpact, ref Impact targetImpact)
            {
                _parent.Process(target, elapsedTime, ref selfImpact, ref targetImpact);
            }
        }

        public override Model.Collision.ICollisionBehaviour CollisionBehaviour
        {
            get
            {
                return _collisionBehaviour;
            }
        }

        public bool CanBeUsed { get { return false; } }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Power is set in the constructor, and it must be set before this runs because it picks
        /// the filter: any positive power targets ships.
        /// </summary>
        protected override void Initialize()
        {
            _collisionBehaviour = new TutorialTargetCollisionBehaviour(base.CollisionBehaviour, Power > 0);
        }
    }
}
