/*
 * A ramming device that is also a ship behaviour. Through a nested collision behaviour it adds
 * extra damage to ships the owner hits. Before each collision it tells its parent first. On hard
 * hits against ships it then spawns a visual effect tinted with the device color. It needs no
 * activation, and it is alive while its ship is.
 */
using Model.Collision;
using UnityEngine;

namespace Model
{
    public class RamDevice : ShipBehaviourBase, IDevice
    {
        #region IDevice

        public IShipBehaviour ShipBehaviour { get { return this; } }

        public Sprite ControlButtonIcon { get { return null; } }

        public bool Active { get; set; }

        public float Range { get { return 0; } }

        public Vector2 Position { get { return Vector2.zero; } }

        public float Rotation { get { return 0; } }

        public float Power { get { return 0; } }

        public float Size { get; private set; }

        #endregion

        public override ICollisionBehaviour CollisionBehaviour
        {
            get
            {
                return _collisionBehaviour;
            }
        }

        private float _power;
        private Model.Collision.ICollisionBehaviour _collisionBehaviour;
        private readonly GameObject _effectPrefab;
        private readonly Color _color;
        private readonly IShipModel _ship;

        public RamDevice(IShipModel ship, Ships.DeviceData config)
        {
            _ship = ship;
            _power = config.Device.Power;
            _effectPrefab = config.Device.EffectPrefab;
            _color = config.Color;
            Size = config.Device.Size;
            // Built here so that CollisionBehaviour returns the ram wrapper from the start.
            _collisionBehaviour = new RamCollisionBehaviour(this, _power);
        }

        #region ISubSystem

        public void Update(float deltaTime)
        {
            if (_ship.Life <= 0)
            {
                return;
            }
        }

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return false; } }

        public bool IsAlive { get { return _ship.Life > 0; } }

        #endregion

        /// <summary>
        /// Wraps the base ship collision handling and, against ships only, turns the owner's own
        /// collision damage into extra damage on the target.
        /// </summary>
        private class RamCollisionBehaviour : ShipCollisionBehaviourBase
        {
            public RamCollisionBehaviour(IShipBehaviour owner, float power) :
                base(owner)
            {
                _power = power;
            }

            public override void Process(IUnit target, float elapsedTime, ref Model.Collision.Impact selfImpact, ref Model.Collision.Impact targetImpact)
            {
                if (target is IShipModel)
                {
                    // The base result is collected in a fresh Impact, so the share added below is
                    // based on this collision alone and not on damage already in selfImpact.
                    var selfImpactForTarget = new Impact();

                    base.Process(target, elapsedTime, ref selfImpactForTarget, ref targetImpact);

                    selfImpact += selfImpactForTarget;
                    // With power 2 and 10 self damage, the target takes 20 extra on top of the
                    // base damage.
                    targetImpact.damage += _power * selfImpactForTarget.damage;
                }
                else
                {
                    base.Process(target, elapsedTime, ref selfImpact, ref targetImpact);
                }
            }

            private float _power;
        }

        #region IShipBehaviour

        public override void OnBeforeCollision(IUnit other, Vector2 position, float power)
        {
            Parent.OnBeforeCollision(other, position, power);
            // Only ship-to-ship hits with power above 1 make an effect.
            if (other is IShipModel && power > 1.0f)
            {
                if (!_effectPrefab.IsNull())
                {
                    // The size grows with power but stays under 4 × Size: power 20 gives 2 × Size.
                    EffectFactory.Create(new EffectData
                    {
                        prefab = _effectPrefab,
                        position = position,
                        velocity = Vector2.zero,
                        color = _color,
                        lifetime = 0.2f,
                        size = 4f * Size * power / (power + 20f)
                    });
                }
            }
        }

        #endregion

    }
}
