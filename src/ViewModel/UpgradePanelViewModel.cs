/*
 * Shows every module in the fleet as a toggle in the workshop list and sends the selected set to
 * the result panel. Update rebuilds only while the list is active and the fleet's LastUpdateTime
 * is newer than the stored stamp. Each rebuild recomputes which modules sit on active ships, drops
 * selections no longer in the fleet, rebinds the toggles and refreshes the result panel. Toggle
 * changes update the selection and the result panel immediately, and enabling the panel clears the
 * selection and scrolls back to the start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ViewModel
{
    public class UpgradePanelViewModel : MonoBehaviour
    {
        public ScrollRect ScrollRect;
        public LayoutGroup ItemsGroup;
        public float ModuleIconScale;

        public UpgradeResultPanelViewModel ResultPanel;

        /// <summary>
        /// Holds the modules installed on any non-null active ship. It is rebuilt in UpdateItems
        /// and drives both the in-use icon and the hasInUse flag.
        /// </summary>
        private readonly HashSet<Game.Module.IModule> _activeItems = new HashSet<Game.Module.IModule>();
        private readonly HashSet<Game.Module.IModule> _selectedItems = new HashSet<Game.Module.IModule>();

        private float _lastUpdateTime = -1f;

        public void Clear()
        {
            // Deselect modules
            _selectedItems.Clear();

            foreach (Transform item in ItemsGroup.transform)
            {
                var toggle = item.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.isOn = false;
                }
            }
        }

        void OnEnable()
        {
            Clear();
            ScrollRect.content.anchoredPosition = Vector2.zero;
        }

        void Update()
        {
            if (!ItemsGroup.IsActive())
                return;

            var satelliteFleet = Game.Data.Player.Fleet;
            var updateTime = satelliteFleet.LastUpdateTime;
            if (updateTime > _lastUpdateTime)
            {
                UpdateItems();
                UpdateResultPanel();
                _lastUpdateTime = updateTime;
            }
        }

        void UpdateItems()
        {
            _activeItems.Clear();
            foreach (var ship in Game.Data.Player.Fleet.ActiveShips.Where(ship => ship != null))
            {
                foreach (var module in ship.Modules)
                {
                    _activeItems.Add(module);
                }
            }

            // Selected modules no longer in Fleet.Modules are dropped so the result panel never
            // receives them.
            _selectedItems.IntersectWith(Game.Data.Player.Fleet.Modules);

            // Modules are grouped by runtime type name and, within a type, listed from highest
            // level down.
            var modulesEnumerator = Game.Data.Player.Fleet.Modules.OrderBy(module => module.GetType().Name).ThenByDescending(module => module.Level).GetEnumerator();

            var item = default(RectTransform);
            foreach (Transform child in ItemsGroup.transform)
            {
                item = child.GetComponent<RectTransform>();

                if (modulesEnumerator.MoveNext())
                {
                    var data = modulesEnumerator.Current;
                    UpdateItem(item, data);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

            // Modules beyond the existing children get clones of the last child.
            while (modulesEnumerator.MoveNext())
            {
                var data = modulesEnumerator.Current;
                var new_item = Instantiate(item);
                new_item.SetParent(item.parent);
                new_item.localScale = Vector3.one;
                UpdateItem(new_item, data);
            }
        }

        void UpdateItem(RectTransform item, Game.Module.IModule data)
        {
            item.gameObject.SetActive(true);

            var isInUse = _activeItems.Contains(data);

            var viewModel = item.GetComponent<WorkshopPanelItemViewModel>();
            // Listeners are removed before isOn is set, so restoring the selection does not call
            // ItemSelected. The new listener then captures this module.
            viewModel.ToggleButton.onValueChanged.RemoveAllListeners();
            viewModel.ToggleButton.isOn = _selectedItems.Contains(data);
            viewModel.ToggleButton.onValueChanged.AddListener(value => ItemSelected(data, value));
            viewModel.InUseIcon.gameObject.SetActive(isInUse);

            viewModel.Icon.sprite = data.Icon;
            viewModel.Icon.color = Game.ModuleItem.RarityToColor(data.Rarity);
            viewModel.Icon.rectTransform.localScale = Vector3.one * ModuleIconScale;

            viewModel.InfoText.gameObject.SetActive(true);
            viewModel.InfoText.text = LocalizationManager.GetLocalizedString("$ModuleLevel", data.Level.ToString());
        }

        void ItemSelected(Game.Module.IModule data, bool value)
        {
            if (value)
                _selectedItems.Add(data);
            else
                _selectedItems.Remove(data);
            UpdateResultPanel();
        }

        void UpdateResultPanel()
        {
            // hasInUse is true when any selected module is installed on an active ship.
            var hasInUse = _selectedItems.Any(item => _activeItems.Contains(item));
            ResultPanel.Open(_selectedItems, hasInUse);
        }
    }
}
