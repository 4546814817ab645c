/*
 * A passive device that also acts as a ship behaviour. It blocks new behaviours from being added
 * to the ship. It starts blocking from its first Update; until then the decision is passed to the
 * parent behaviour. Its constructor ignores ship and config.
 */
using Model.Collision;
using UnityEngine;

namespace Model
{
    public class DebufImmunityDevice : ShipBehaviourBase, IDevice
    {
        #region IDevice

        public IShipBehaviour ShipBehaviour { get { return this; } }

        public Sprite ControlButtonIcon { get { return null; } }

        public bool Active { get; set; }

        public float Range { get { return 0; } }

        public Vector2 Position { get { return Vector2.zero; } }

        public float Rotation { get { return 0; } }

        public float Power { get { return 0; } }

        public float Size { get { return 0; } }

        #endregion

        public DebufImmunityDevice(IShipModel ship, Ships.DeviceData config)
        {
        }

        private bool _active;

        /// <summary>
        /// Once _active is set this is false for good; nothing here clears it.
        /// </summary>
        public override bool CanAddBehaviour { get { if (_active) return false; return Parent.CanAddBehaviour; } }

        public void Update(float deltaTime)
        {
            _active = true;
        }

        #region ISubSystem

        public void Cleanup()
        {
        }

        public bool CanBeUsed { get { return false; } }

        public bool IsAlive { get { return true; } }

        #endregion
    }
}
