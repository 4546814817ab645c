using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's settings prefab (Resources/Config).
    /// </summary>
    public class Config : MonoBehaviour
    {
        public AudioClip BuyItemSound;
    }
}
