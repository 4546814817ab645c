using UnityEngine;

namespace Model
{
    public interface IDevice : ISubSystem
    {
        /// <summary>The behaviour the device puts on its ship, or null.</summary>
        IShipBehaviour ShipBehaviour { get; }
        float Range { get; }
        Vector2 Position { get; }
        float Rotation { get; }
        float Power { get; }
        float Size { get; }
    }
}
