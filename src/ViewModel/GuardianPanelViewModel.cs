/*
 * Shows the guardian fleet at the current star and a threat rating from the ratio of fleet powers.
 * Attack starts a battle with callbacks that remove the guardian or retreat on the Unity thread.
 * Retreat leaves without fighting. Each enable rebuilds the ship list and threat info and scrolls
 * back to the start.
 */
using Game;
using Ships;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{    
    public class GuardianPanelViewModel : MonoBehaviour
    {
        public LayoutGroup ShipsLayoutGroup;

        public Text ThreatText;
        public ScrollRect ScrollRect;
        public Graphic ThreatImage;
        public Color[] ThreatColors;

        public void Attack()
        {
            Manager.Instance.StartBattle(
                Data.CurrentStar.Guardian.CombatData,
                () => Data.CurrentStar.Guardian.Remove(),
                () => UnityEngineThread.Execute(() => GalaxyMap.Instance.Retreat()));            
        }
        public void Retreat()
        {
            GalaxyMap.Instance.Retreat();
        }
        void OnEnable()
        {
            UpdateShips();
            UpdateThreatInfo();
            ScrollRect.content.anchoredPosition = Vector2.zero;
        }

        void UpdateThreatInfo()
        {
            var guardianPower = Data.CurrentStar.Guardian.Power;
            var playerPower = Data.Player.Fleet.Power;
            // The float cast keeps the division fractional. With guardian 300 and player 700 the
            // ratio is 0.3, which gives level 3. If both are 0 the result is NaN, every comparison
            // fails and the level becomes 5.
            var threatRelation = (float)guardianPower / (playerPower + guardianPower);
            int threatLevel = 0;

            if (threatRelation < 0.2f)
            {
                threatLevel = 1;
            }
            else if (threatRelation < 0.3f)
            {
                threatLevel = 2;
            }
            else if (threatRelation < 0.45f)
            {
                threatLevel = 3;
            }
            else if (threatRelation < 0.6f)
            {
                threatLevel = 4;
            }
            else
            {
                threatLevel = 5;
            }
            if (ThreatText != null)
            {
                // The level text comes from a key built from the number, such as "$ThreatLevel3",
                // and is inserted into the "$ThreatText" template.
                ThreatText.text = LocalizationManager.GetLocalizedString(
                    "$ThreatText", 
                    LocalizationManager.GetLocalizedString("$ThreatLevel" + threatLevel));            
            }
            if (ThreatImage != null)
            {
                // Colors are indexed by level minus one, so ThreatColors needs at least five
                // entries.
                ThreatImage.color = ThreatColors[threatLevel - 1];
            }
        }

        void UpdateShips()
        {
            var ships = Data.CurrentStar.Guardian.Fleet;
            var shipsEnumerator = ships.GetEnumerator();
            RectTransform lastButton = null;

            // Existing children are reused, extras hidden, and the last child is cloned when the
            // fleet has more ships than children.
            foreach (Transform child in ShipsLayoutGroup.transform)
            {
                lastButton = child.GetComponent<RectTransform>();

                if (shipsEnumerator.MoveNext())
                {
                    UpdateShipItem(lastButton.GetComponent<ShipInfoViewModel>(), shipsEnumerator.Current);
                }
                else
                    lastButton.gameObject.SetActive(false);
            }

            while (shipsEnumerator.MoveNext())
            {
                var button = Instantiate(lastButton);
                button.SetParent(lastButton.parent);
                // Resets the local scale that reparenting would otherwise adjust.
                button.localScale = Vector3.one;

                UpdateShipItem(button.GetComponent<ShipInfoViewModel>(), shipsEnumerator.Current);
            }
        }

        void UpdateShipItem(ShipInfoViewModel item, Game.Ship ship)
        {
            item.gameObject.SetActive(true);

            item.Icon.sprite = ship.Icon;            
            // Each ship's icon scale is applied on top of the common item size.
            item.Icon.rectTransform.localScale = Vector3.one * ship.IconScale;
            item.SetLevel(ship.Rank);
            item.UpdateModules(ship.Modules);                        
        }
    }
}
