/*
 * A timed ship behaviour that holds a ship in place. While it lasts it brakes the ship toward zero
 * velocity and forces zero thrust and no course. It keeps a glowing effect attached to the ship.
 */
using UnityEngine;

namespace Model
{
    public class ImmobilizerShipBehaviour : ShipBehaviourBase
    {
        #region IShipBehaviour

        public override bool UpdateBehaviour(float elapsedTime)
        {
            
            // Closes 2 × elapsedTime of the gap to zero each tick, so at 0.1 s a tick the speed
            // drops by 20%.
            _ship.Velocity = Vector2.Lerp(_ship.Velocity, Vector2.zero, 2 * elapsedTime);
            _effect.Position = _ship.Position;
            _effect.Rotation = _ship.Rotation;
            _effect.Velocity = _ship.Velocity;

            _lifeTime -= elapsedTime;

            if (_lifeTime > 0)
            {
                // The effect has a 0.2 s lifetime and is only refreshed while time remains, so it
                // outlives the hold only briefly.
                _effect.Refresh();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads always give 0 while this behaviour is in place; writes still reach the base.
        /// </summary>
        public override float Thrust
        {
            get
            {
                return 0;
            }
            set
            {
                base.Thrust = value;
            }
        }

        /// <summary>
        /// Reads always give no course; writes still reach the base.
        /// </summary>
        public override float? Course
        {
            get
            {
                return null;
            }
            set
            {
                base.Course = value;
            }
        }

        #endregion

        public ImmobilizerShipBehaviour(IUnit ship, float lifeTime, Color color)
        {
            _lifeTime = lifeTime;
            _ship = ship;

            _effect = EffectFactory.Create(new EffectData { prefabName = "OrbAdditive", position = ship.Position, rotation = ship.Rotation, velocity = ship.Velocity, color = color, lifetime = 0.2f, size = 2 * ship.Size });
        }

        private float _lifeTime;
        private IEffect _effect;
        private IUnit _ship; 
    }
}
