// Stands in for the Unity engine: the asset types Sprite, Texture, Texture2D, Material, AudioClip and
// TextAsset (no art or sound is shipped: loaded ones are blank placeholders).
namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// format and mipChain are ignored in this stub, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        internal Texture2D() : this(1, 1) { }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new System.ArgumentException("SetPixels: wrong number of pixels");
            pixels = (Color[])colors.Clone();
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        /// <summary>
        /// Does nothing here; Unity's Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        Texture2D _texture;

        public Texture2D texture { get { return _texture ?? (_texture = new Texture2D(1, 1) { name = name }); } }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
