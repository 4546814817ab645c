// Stands in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;

        /// <summary>
        /// In this stub setting color only stores it; Unity also marks the graphic's vertices
        /// dirty.
        /// </summary>
        public virtual Color color { get { return _color; } set { _color = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public virtual string text { get { return _text; } set { _text = value; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
