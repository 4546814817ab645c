using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    /// <summary>
    /// A module or satellite slot of the fitting screen.
    /// </summary>
    public class ModuleButtonViewModel : MonoBehaviour
    {
        public Toggle ToggleButton;
        public Image Icon;
        public Text Level;
        public Text Size;
    }
}
