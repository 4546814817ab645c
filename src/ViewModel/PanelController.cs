using UnityEngine;

namespace ViewModel
{
    /// <summary>
    /// Shows and hides the panel's GameObject. Before hiding, the panel's components get OnClosing.
    /// </summary>
    public class PanelController : MonoBehaviour
    {
        public bool IsVisible { get { return gameObject.activeSelf; } }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            if (!IsVisible)
                return;

            gameObject.SendMessage("OnClosing", SendMessageOptions.DontRequireReceiver);
            gameObject.SetActive(false);
        }
    }
}
