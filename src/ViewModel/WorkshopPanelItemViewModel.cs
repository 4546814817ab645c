using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    /// <summary>
    /// An entry of the workshop lists.
    /// </summary>
    public class WorkshopPanelItemViewModel : MonoBehaviour
    {
        public Toggle ToggleButton;
        public Image InUseIcon;
        public Image Icon;
        public Text InfoText;
    }
}
