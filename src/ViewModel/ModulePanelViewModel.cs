/*
 * Lists the player's inactive modules as buttons. Only entries with a count above zero are shown,
 * sorted by type name and then by level, highest first. Clicking a button raises
 * OnModuleSelectedEvent with that module, and the remove button raises it with null. The list is
 * rebuilt only while the layout is active and the fleet's LastUpdateTime has moved past the last
 * one seen.
 */
using System.Linq;
using Game.Module;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ViewModel
{    
    public class ModulePanelViewModel : MonoBehaviour
    {
        [System.Serializable]
        public class ModuleSelectedEvent : UnityEvent<IModule>
        {
        }

        public LayoutGroup ItemsLayoutGroup;

        public ModuleSelectedEvent OnModuleSelectedEvent = new ModuleSelectedEvent();
        /// <summary>
        /// Starting at -1 means any fleet time of zero or more triggers a rebuild on the first
        /// active frame.
        /// </summary>
        float _lastUpadteTime = -1f;

        public void RemoveModuleButtonClicked()
        {
            OnModuleSelectedEvent.Invoke(null);
        }

        void Update()
        {
            // While hidden, nothing updates; the stored time stays older, so a change made
            // meanwhile is picked up when the list becomes active.
            if (!ItemsLayoutGroup.IsActive()) return;

            var fleet = Game.Data.Player.Fleet;
            var lastUpdateTime = fleet.LastUpdateTime;
            if(lastUpdateTime > _lastUpadteTime)
            {
                UpdateItems();
                _lastUpadteTime = lastUpdateTime;
            }
        }

        void UpdateItems()
        {
            var inactiveModules = Game.Data.Player.Fleet.InactiveModules;
            // For example, a level 3 and a level 1 module of one type are listed 3 then 1, after
            // every module whose type name sorts earlier.
            var modulesEnumerator = 
                (from data in inactiveModules
                where data.Value > 0
                orderby data.Key.GetType().Name, data.Key.Level descending
                select data)
                .GetEnumerator();

            RectTransform lastButton = null;

            foreach (Transform child in ItemsLayoutGroup.transform)
            {
                var isFirstChild = lastButton == null;
                lastButton = child.GetComponent<RectTransform>();

                // The first child is never filled or hidden; filling starts at the second child,
                // but the first can still serve as the clone template if it is the only one.
                if(isFirstChild) continue;

                if (modulesEnumerator.MoveNext())
                {
                    UpdateButton(lastButton, modulesEnumerator.Current.Key, modulesEnumerator.Current.Value);
                }
                else
                    lastButton.gameObject.SetActive(false);
            }

            while (modulesEnumerator.MoveNext())
            {
                var button = Instantiate(lastButton);
                button.SetParent(lastButton.parent);
                button.localScale = Vector3.one;
                UpdateButton(button, modulesEnumerator.Current.Key, modulesEnumerator.Current.Value);
            }
        }

        void UpdateButton(RectTransform item, IModule module, int count)
        {
            item.gameObject.SetActive(true);

            var viewModel = item.GetComponent<SelectModuleButtonViewModel>();
            // Buttons are reused across rebuilds, so the old click listener is removed before
            // binding the current module.
            viewModel.Button.onClick.RemoveAllListeners();
            viewModel.Button.onClick.AddListener(() => ModuleButtonClicked(module));            
            viewModel.Button.interactable = count > 0;
            viewModel.Count.text = count.ToString();
            viewModel.Name.text = module.Name;
            viewModel.Description.text = module.Description;
            // The module level is passed as the argument of the localized "$ModuleLevel" string.
            viewModel.Level.text = LocalizationManager.GetLocalizedString("$ModuleLevel", module.Level.ToString());
            
            viewModel.Icon.sprite = module.Icon;
            // The icon is tinted by the module's rarity.
            viewModel.Icon.color = Game.ModuleItem.RarityToColor(module.Rarity);
        }

        void ModuleButtonClicked(IModule module)
        {
            OnModuleSelectedEvent.Invoke(module);
        }

    }
}
