using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    /// <summary>
    /// An entry of the module picker.
    /// </summary>
    public class SelectModuleButtonViewModel : MonoBehaviour
    {
        public Button Button;
        public Text Count;
        public Text Name;
        public Text Description;
        public Text Level;
        public Image Icon;
    }
}
