using UnityEngine;

namespace Model
{
    /// <summary>
    /// Anything in a battle that has a place; angles are in degrees.
    /// </summary>
    public interface IUnit
    {
        Vector2 Position { get; }
        float Rotation { get; }
        Vector2 Velocity { get; set; }
        float Size { get; }
        float Weight { get; }
    }
}
