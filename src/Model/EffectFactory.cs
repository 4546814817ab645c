using UnityEngine;

namespace Model
{
    /// <summary>
    /// Effects are data that a view may draw until they expire; the battle itself draws nothing.
    /// </summary>
    public static class EffectFactory
    {
        public static IEffect Create(EffectData data)
        {
            var effect = new Effect { Data = data, Position = data.position, Rotation = data.rotation, Velocity = data.velocity };
            effect.Refresh();
            return effect;
        }

        public class Effect : IEffect
        {
            public EffectData Data;

            public Vector2 Position { get; set; }

            public float Rotation { get; set; }

            public Vector2 Velocity { get; set; }

            /// <summary>The game time at which the effect ends.</summary>
            public float EndTime { get; private set; }

            public void Refresh()
            {
                EndTime = Time.time + Data.lifetime;
            }
        }
    }
}
