// Stands in for the Unity engine: the components Renderer, AudioSource and CanvasGroup.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    /// <summary>There is no audio device: nothing is played.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }
}
