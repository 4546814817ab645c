/*
 * Shows a summary dialog of rewards: credit and research totals, ship and module items, and each
 * ship's experience gained since its last saved value. The static Open reaches the live instance
 * through a weak reference stored by the constructor. It returns early when there is nothing to
 * show; otherwise it opens the panel, stops the main canvas from taking clicks and hides the
 * navigation panel. OnClosing undoes those two changes, so it must run whenever the dialog closes.
 * UpdateItems tallies the products, shows or hides each section, and fills rows by reusing the
 * existing children of each layout group and cloning the last child when more are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    public class RewardsDialogViewModel : MonoBehaviour
    {
        private static WeakReference<RewardsDialogViewModel> _instance;

        public CanvasGroup UiCanvasGroup;
        public MapNavigationPanelViewModel NavigationPanel;

        public RectTransform MoneyPanel;

        public RectTransform CreditsPanel;
        public Text CreditsText;

        public RectTransform ResearchPanel;
        public Text ResearchText;


        public RectTransform ShipsPanel;
        public LayoutGroup ShipItemsGroup;

        public RectTransform ModulesPanel;
        public LayoutGroup ModuleItemsGroup;

        public RectTransform ExperiencePanel;
        public LayoutGroup ExperienceItemsGroup;

        public ScrollRect ScrollRect;


        public RewardsDialogViewModel()
        {
            _instance = new WeakReference<RewardsDialogViewModel>(this);
        }

        public static void Open(IEnumerable<IProduct> rewards)
        {
            var thisRef = _instance.Target;

            // This is a lazy query, so it runs again each time it is enumerated: once by Any here,
            // then by Any and the row fill in UpdateItems. Experience is cut to an int before the
            // comparison, so 12.7 against a saved 12 counts as no gain.
            var expShips = Data.Player.Fleet.Ships
                .Where(ship => (int) ship.Experience > ship.LastSavedExperience);
            
            if (!expShips.Any() && !rewards.Any())
                return; // nothing to display

            thisRef.GetComponent<PanelController>().Open();
            thisRef.UiCanvasGroup.blocksRaycasts = false;
            thisRef.NavigationPanel.gameObject.SetActive(false);


            thisRef.UpdateItems(rewards, expShips);
        }

        /// <summary>
        /// Turns click blocking back on for the main canvas and shows the navigation panel again,
        /// both of which Open turned off.
        /// </summary>
        public void OnClosing()
        {
            UiCanvasGroup.blocksRaycasts = true;
            NavigationPanel.gameObject.SetActive(true);
        }

        private void UpdateItems(IEnumerable<IProduct> items, IEnumerable<Ship> experience)
        {
            int credits = 0;
            int research = 0;
            var modules = new List<ModuleItem>();
            var ships = new List<ShipItem>();
            
            // Currency products are summed by Price into totals, while module and ship products
            // are kept as separate entries to be drawn as rows.
            foreach (var item in items)
            {
                if (item is MoneyItem)
                {
                    credits += item.Price;
                }
                if (item is ResearchPointsItem)
                {
                    research += item.Price;
                }
                else if (item is ModuleItem)
                {
                    modules.Add((ModuleItem)item);
                }
                else if (item is ShipItem)
                {
                    ships.Add((ShipItem)item);
                }
            }

            CreditsPanel.gameObject.SetActive(credits > 0);
            CreditsText.text = credits.ToString();

            ResearchPanel.gameObject.SetActive(research > 0);
            ResearchText.text = research.ToString();

            // The parent money panel stays visible if either total is positive, even when the
            // other sub-panel is hidden.
            MoneyPanel.gameObject.SetActive(credits > 0 || research > 0);

            ShipsPanel.gameObject.SetActive(ships.Count > 0);
            if(ships.Count > 0)
                UpdateItems(ShipItemsGroup.transform, ships, UpdateItem);

            ModulesPanel.gameObject.SetActive(modules.Count > 0);
            if (modules.Count > 0)
                UpdateItems(ModuleItemsGroup.transform, modules, UpdateItem);

            if (experience.Any())
            {
                ExperiencePanel.gameObject.SetActive(true);
                UpdateItems(ExperienceItemsGroup.transform, experience, UpdateExpItem);
            }
            else
            {
                ExperiencePanel.gameObject.SetActive(false);
            }
            


            // Scrolls the content back to its origin, so each opening starts at the top.
            ScrollRect.content.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Assigns items to existing children in order and hides any children left over. With 3
        /// children and 5 items, the 3 children are updated and 2 clones of the last child are
        /// added. With 3 children and 2 items, the third child is hidden.
        /// </summary>
        private void UpdateItems<T>(Transform parent, IEnumerable<T> items, Action<RectTransform, T> UpdateItemAction)
        {
            var iterator = items.GetEnumerator();
            RectTransform item = null;
            foreach (Transform child in parent)
            {
                item = child.GetComponent<RectTransform>();
                if (iterator.MoveNext())
                {
                    UpdateItemAction(item, iterator.Current);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

            while (iterator.MoveNext())
            {
                var newItem = Instantiate(item);
                // SetParent keeps the clone's world transform, so its local scale is reset to one
                // afterwards to match the other rows.
                newItem.SetParent(item.parent);
                newItem.localScale = Vector3.one;
                UpdateItemAction(newItem, iterator.Current);
            }
        }

        private void UpdateExpItem(RectTransform item, Ship ship)
        {
            item.gameObject.SetActive(true);
            // The text shows the gain since the last save, for example "+15". A localized
            // promotion note is added when the current rank is above the rank for the saved
            // experience.
            string text = "+" + ((int) ship.Experience - ship.LastSavedExperience);
            if (ship.Rank > Ship.GetRankByExp(ship.LastSavedExperience))
            {
                text += LocalizationManager.GetLocalizedString("$ShipPromoted", ship.Rank.ToString());
            }
            item.GetComponentInChildren<Text>().text = text;
            item.GetComponentInChildren<Image>().sprite = ship.Shape;
        }

        /// <summary>
        /// Uses the first Text and the first Image found under the row for the name and the tinted
        /// icon.
        /// </summary>
        private void UpdateItem(RectTransform item, IProduct product)
        {
            item.gameObject.SetActive(true);
            item.GetComponentInChildren<Text>().text = product.Name;
            var icon = item.GetComponentInChildren<Image>();
            icon.sprite = product.Icon;
            icon.color = product.Color;
        }
    }
}
