/*
 * Presents the current star's event when the panel is enabled. It fills in the description, up to
 * three action buttons, any required money and the first event item. Clicking an action executes
 * it on the event, and the panel closes once the event reports completion.
 */
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{    
    public class EventPanelViewModel : MonoBehaviour
    {
        public void ActionButtonClicked(int id)
        {
            var e = Data.CurrentStar.Event;
            // This method does not redraw the panel; it only closes it when the action completed
            // the event.
            e.ExecuteAction(id);
            if (e.IsCompleted)
                GetComponent<PanelController>().Close();
        }
        
        public Text Description;
        public Button ActionButton1, ActionButton2, ActionButton3;
        public Text ActionText1, ActionText2, ActionText3;

        public RectTransform RequiredMoneyItem;
        public Text RequiredMoneyText;
        public Text NotEnoughMoneyText;

        public RectTransform EventItem;
        public Image EventItemIcon;
        public Text EventItemText;

        public RectTransform[] CompletedOnlyControls;
        public RectTransform[] NotCompletedOnlyControls;

        void OnEnable()
        {            
            UpdateItems(Data.CurrentStar.Event);
        }

        void UpdateItems(Game.Events.Event data)
        {
            foreach (var item in CompletedOnlyControls)
                item.gameObject.SetActive(data.IsCompleted);

            foreach (var item in NotCompletedOnlyControls)
                item.gameObject.SetActive(!data.IsCompleted);

            // For a completed event only the visibility toggles are applied; the remaining widgets
            // keep whatever they last showed.
            if (data.IsCompleted)
                return;

            Description.text = data.Description;

            // Actions are read in order: the first, second and third map to indices 0, 1 and 2 for
            // CanExecute, and any actions beyond three are not shown.
            var actionsEnumerator = data.Actions.GetEnumerator();
            bool actionAvailable;

            // The assignment inside the call both shows or hides the button and records whether an
            // action exists for the check below.
            ActionButton1.gameObject.SetActive(actionAvailable = actionsEnumerator.MoveNext());
            if (actionAvailable)
            {                 
                // A listed action can still be disabled when the event reports it cannot be
                // executed.
                ActionButton1.interactable = data.CanExecute(0);
                ActionText1.text = actionsEnumerator.Current;
            }
            ActionButton2.gameObject.SetActive(actionAvailable = actionsEnumerator.MoveNext());
            if (actionAvailable)
            {                
                ActionButton2.gameObject.SetActive(true);
                ActionButton2.interactable = data.CanExecute(1);
                ActionText2.text = actionsEnumerator.Current;
            }
            ActionButton3.gameObject.SetActive(actionAvailable = actionsEnumerator.MoveNext());
            if (actionAvailable)
            {                
                ActionButton3.gameObject.SetActive(true);
                ActionButton3.interactable = data.CanExecute(2);
                ActionText3.text = actionsEnumerator.Current;
            }

            // Only the first MoneyItem among the required player items is shown.
            var moneyItem = data.PlayerItems.FirstOrDefault(item => item is MoneyItem);            
            RequiredMoneyItem.gameObject.SetActive(moneyItem != null);
            if (moneyItem != null)
            {
                RequiredMoneyText.text = moneyItem.Price.ToString();
                // The shortage warning needs both the availability check enabled and too little
                // money; with a price of 500 and 300 money, it is shown.
                NotEnoughMoneyText.gameObject.SetActive(
                    data.CheckPlayerItemsAvailability && Data.Player.Money < moneyItem.Price);
            }

            // Only the first event item is displayed; its absence hides the whole item block.
            var eventItem = data.EventItems.FirstOrDefault();
            EventItem.gameObject.SetActive(eventItem != null);
            if (eventItem != null)
            {
                EventItemIcon.sprite = eventItem.SecondIcon;
                EventItemIcon.color = eventItem.Color;
                EventItemText.text = eventItem.Name;
            }
        }

    }
}
