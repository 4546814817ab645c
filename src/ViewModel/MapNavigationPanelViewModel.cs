using UnityEngine;

namespace ViewModel
{
    /// <summary>
    /// The galaxy map's navigation panel; dialogs hide it while they are open.
    /// </summary>
    public class MapNavigationPanelViewModel : MonoBehaviour
    {
    }
}
