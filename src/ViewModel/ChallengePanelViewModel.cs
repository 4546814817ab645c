/*
 * Shows the current star's challenge. Controls are toggled by completion state, and ship icons are
 * listed for both fleets while the challenge is open. The star indicator shows progress. The start
 * button launches a battle with the challenge's combat data.
 */
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Gui;

namespace ViewModel
{    
    public class ChallengePanelViewModel : MonoBehaviour
    {
        public void StartButtonClicked()
        {
            Trace.Log("ChallengePanelViewModel.StartButtonClicked");

            // The first callback marks the challenge passed; no second callback is supplied.
            Manager.Instance.StartBattle(
                Data.CurrentStar.Challenge.CombatData, 
                () => Data.CurrentStar.Challenge.Passed(),
                null);
        }

        public LayoutGroup PlayerShipsGroup;
        public LayoutGroup EnemyShipsGroup;
        public RectTransform[] CompletedOnlyControls;
        public RectTransform[] NotCompletedOnlyControls;
        public ImagesColorSelector Stars;
        
        void OnEnable()
        {
            var challenge = Data.CurrentStar.Challenge;            

            // These toggles run on every enable, so the panel always reflects the challenge state
            // at the moment it opens.
            foreach(var item in CompletedOnlyControls)
                item.gameObject.SetActive(challenge.IsCompleted);
            foreach(var item in NotCompletedOnlyControls)
                item.gameObject.SetActive(!challenge.IsCompleted);

            if(challenge.IsCompleted)
            {
                // Passing empty sequences hides every existing item in both groups.
                UpdateItems(PlayerShipsGroup, Enumerable.Empty<Ship>());
                UpdateItems(EnemyShipsGroup, Enumerable.Empty<Ship>());
            }
            else
            {
                var data = challenge.CombatData;
                UpdateItems(PlayerShipsGroup, data.FirstFleet.Ships);
                UpdateItems(EnemyShipsGroup, data.SecondFleet.Ships);
               
            }            
            // The indicator shows TotalSteps stars with CurrentStep of them enabled.
            Stars.TotalCount = challenge.TotalSteps;
            Stars.EnabledCount = challenge.CurrentStep;  
        }

        void UpdateItems(LayoutGroup group, System.Collections.Generic.IEnumerable<Ship> ships)
        {
            // Existing children are filled first and any extra children are hidden. If there are
            // more ships than children, the last child is cloned; 2 children and 4 ships give 2
            // clones.
            var shipsEnumerator = ships.GetEnumerator();
            RectTransform lastButton = null;

            foreach (Transform child in group.transform)
            {
                lastButton = child.GetComponent<RectTransform>();

                if (shipsEnumerator.MoveNext())
                {
                    UpdateItem(lastButton, shipsEnumerator.Current);
                }
                else
                    lastButton.gameObject.SetActive(false);
            }

            while (shipsEnumerator.MoveNext())
            {
                var button = Instantiate(lastButton);
                button.SetParent(lastButton.parent);
                // Resets the local scale that reparenting would otherwise adjust to keep world
                // scale.
                button.localScale = Vector3.one;                

                UpdateItem(button, shipsEnumerator.Current);
            }
        }

        void UpdateItem(RectTransform item, Ship data)
        {
            item.gameObject.SetActive(true);

            // First throws if no Image named "Icon" is found on the item or its children, so every
            // item template needs one.
            var icon = item.GetComponentsInChildren<Image>().First(image => image.name == "Icon");            
            icon.sprite = data.Shape;
        }

    }
}
