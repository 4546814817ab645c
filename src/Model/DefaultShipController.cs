using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// The player's controller: the view models set its course, thrust and system states (Ai.Controller
    /// sets them itself).
    /// </summary>
    public class DefaultShipController : IShipController
    {
        public DefaultShipController(ShipModel ship)
        {
            _ship = ship;
        }

        public float Thrust
        {
            get { return _ship.Thrust; }
            set { _ship.Thrust = value; }
        }

        public float? Course
        {
            get { return _ship.Course; }
            set { _ship.Course = value; }
        }

        public void SetSystemState(int systemId, bool active)
        {
            _ship.Systems[systemId].Active = active;
        }

        public virtual void Update(float deltaTime)
        {
        }

        /// <summary>The ids of the systems that have a control button, drone bays excepted.</summary>
        public static IEnumerable<int> GetSystemIndices(IShipModel ship)
        {
            return Enumerable.Range(0, ship.Systems.Count).Where(id => ship.Systems[id].ControlButtonIcon != null && !(ship.Systems[id] is DroneBay));
        }

        public static IEnumerable<int> GetDroneBayIndices(IShipModel ship)
        {
            return Enumerable.Range(0, ship.Systems.Count).Where(id => ship.Systems[id] is DroneBay);
        }

        public static Sprite GetSystemIcon(IShipModel ship, int systemId)
        {
            return ship.Systems[systemId].ControlButtonIcon;
        }

        private readonly ShipModel _ship;
    }
}
