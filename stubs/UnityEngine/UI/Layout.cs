// Stands in for the Unity engine: UnityEngine.UI layout (LayoutGroup, ScrollRect).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
