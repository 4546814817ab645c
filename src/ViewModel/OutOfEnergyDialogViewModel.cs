/*
 * Shows a dialog while the player has no energy. Open blocks raycasts on the main UI, hides the
 * navigation panel and opens the attached PanelController, and OnClosing undoes both. Update runs
 * every frame: it closes the panel once energy is above zero, and otherwise writes the remaining
 * time. Every five real seconds it also refreshes whether the rewarded-ad button can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Plugins;

namespace ViewModel
{
    public class OutOfEnergyDialogViewModel : MonoBehaviour
    {
        public CanvasGroup UiCanvasGroup;
        public MapNavigationPanelViewModel NavigationPanel; 
        public Text TimerText;
        public Button ShowAdsButton;
        private const float UpdateInterval = 5f; // 5s

        private float _lastUpdateTime;
        private static WeakReference<OutOfEnergyDialogViewModel> _instance;

        public OutOfEnergyDialogViewModel()
        {
            _instance = new WeakReference<OutOfEnergyDialogViewModel>(this);
        }

        public static void Open()
        {
            var reference = _instance.Target;

            reference.UiCanvasGroup.blocksRaycasts = false;
            reference.NavigationPanel.gameObject.SetActive(false);

            // Zeroing the stamp makes the next Update refresh the ad button at once. For example,
            // if the dialog opens at 100 s, 100 − 0 exceeds 5.
            reference._lastUpdateTime = 0f;

            reference.GetComponent<PanelController>().Open();
        }

        public void ShowAd()
        {
            Advertisements.ShowRewardedAd();
        }

        public void OnClosing()
        {
            UiCanvasGroup.blocksRaycasts = true;
            NavigationPanel.gameObject.SetActive(true);
        }

        public void Update()
        {
            if (Time.realtimeSinceStartup - _lastUpdateTime > UpdateInterval)
            {
                if (gameObject.GetComponent<PanelController>().IsVisible)
                {
                    ShowAdsButton.interactable = Advertisements.CanShowRewardedAd();
                }

                _lastUpdateTime = Time.realtimeSinceStartup;
            }

            // Energy is checked every frame rather than on the 5 s interval, so the dialog closes
            // as soon as energy is restored.
            if (Game.Data.Player.Energy.Value > 0)
            {
                GetComponent<PanelController>().Close();
            }
            else
            {
                TimerText.text = Game.Data.Player.Energy.TimeLeft;
            }
        }
   }
}
