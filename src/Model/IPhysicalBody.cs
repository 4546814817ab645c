using UnityEngine;

namespace Model
{
    public interface IPhysicalBody : IUnit
    {
        /// <summary>The ship that the body belongs to (the ship itself for a ship).</summary>
        IUnit Owner { get; }
        float Life { get; }
        IResourcePoints Energy { get; }
        float AngularVelocity { get; }
        void OnImpact(Vector2 impulse);
    }
}
