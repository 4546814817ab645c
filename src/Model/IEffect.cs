using UnityEngine;

namespace Model
{
    public interface IEffect
    {
        Vector2 Position { get; set; }
        float Rotation { get; set; }
        Vector2 Velocity { get; set; }
        /// <summary>Keeps the effect alive for another lifetime.</summary>
        void Refresh();
    }
}
