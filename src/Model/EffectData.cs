using UnityEngine;

namespace Model
{
    /// <summary>
    /// A visual effect: its prefab (by name or object), place, colour, size and lifetime in seconds.
    /// </summary>
    public struct EffectData
    {
        public string prefabName;
        public GameObject prefab;
        public Vector2 position;
        public float rotation;
        public Vector2 velocity;
        public Color color;
        public float lifetime;
        public float size;
    }
}
