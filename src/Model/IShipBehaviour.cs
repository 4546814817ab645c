using Model.Collision;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// One link of a ship's behaviour chain: the top one decides the ship's movement and collisions.
    /// </summary>
    public interface IShipBehaviour
    {
        IShipModel Ship { get; }
        bool CanAddBehaviour { get; }
        float Thrust { get; set; }
        float? Course { get; set; }
        ICollisionBehaviour CollisionBehaviour { get; }
        void OnBeforeCollision(IUnit other, Vector2 position, float power);
        /// <summary>Returns false when the behaviour has ended.</summary>
        bool UpdateBehaviour(float elapsedTime);
    }
}
