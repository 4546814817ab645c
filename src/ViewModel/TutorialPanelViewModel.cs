/*
 * Shows the start button or the completion text and repeat button, depending on whether the
 * tutorial is completed. It also starts the tutorial battle.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    public class TutorialPanelViewModel : MonoBehaviour
    {
        public RectTransform CompletedText;
        public Button StartButton;
        public Button RepeatButton;

        public void OnEnable()
        {
            var completed = Tutorial.Completed;
            CompletedText.gameObject.SetActive(completed);
            StartButton.gameObject.SetActive(!completed);
            RepeatButton.gameObject.SetActive(completed);
        }

        public void StartButtonClicked()
        {
            Trace.Log("TutorialPanelViewModel.StartButtonClicked");
            // The completion flag is set only inside the callback passed to StartBattle.
            Game.Manager.Instance.StartBattle(Tutorial.CombatData, () =>
            {
                Tutorial.Completed = true;
            }, null);
        }
    }
}
