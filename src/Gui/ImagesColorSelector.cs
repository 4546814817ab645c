using UnityEngine;
using UnityEngine.UI;

namespace Gui
{
    /// <summary>
    /// A row of images such as stars: the first TotalCount children show, and the first EnabledCount of
    /// them take EnabledColor, the others DisabledColor.
    /// </summary>
    public class ImagesColorSelector : MonoBehaviour
    {
        public Color EnabledColor = Color.white;
        public Color DisabledColor = new Color(1, 1, 1, 0.25f);

        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; UpdateImages(); }
        }

        public int EnabledCount
        {
            get { return _enabledCount; }
            set { _enabledCount = value; UpdateImages(); }
        }

        void UpdateImages()
        {
            var index = 0;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(index < _totalCount);
                child.GetComponent<Image>().color = index < _enabledCount ? EnabledColor : DisabledColor;
                ++index;
            }
        }

        int _totalCount;
        int _enabledCount;
    }
}
