/*
 * Drives the ship fitting screen: a toggle group of module slots and a separate satellite toggle,
 * each opening its own PanelController while closing the other. The active ship index chooses
 * which ship's slots are drawn. UpdateModulesGroup redraws them when that index changes or when
 * the fleet's LastUpdateTime moves past the stored stamp. SelectModule and SelectSatellite install
 * the picked item into the active ship through the fleet. The panel-closed callbacks switch the
 * matching toggles off so toggles and panels stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace ViewModel
{
    public class SelectModulesViewModel : MonoBehaviour
    {
        public PanelController ModulesPanel;
        public PanelController SatellitesPanel;

        public ToggleGroup ModulesGroup;
        public ModuleButtonViewModel SatelliteButton;

        public Sprite EmptyModule;

        private int _activeShipIndex = -1;
        private int _activeModuleIndex = -1;

        private float _lastUpadteTime = -1f;

        /// <summary>
        /// Opening the module panel also closes the satellite panel, so only one picker is open at
        /// a time.
        /// </summary>
        public void ModuleToggleSelected(int index)
        {
            _activeModuleIndex = index;
            ModulesPanel.Open();
            SatellitesPanel.GetComponent<PanelController>().Close();
        }

        public void ModuleToggleDeselected()
        {
            // Switching from one slot to another turns the old toggle off while the new one is on,
            // so the panel closes only once no slot toggle is on.
            if (!ModulesGroup.AnyTogglesOn())
            {
                _activeModuleIndex = -1;
                ModulesPanel.Close();
            }
        }

        public void SatelliteToggleClicked(bool selected)
        {
            if (selected)
            {
                SatellitesPanel.Open();
                ModulesPanel.Close();
            }
            else
            {
                SatellitesPanel.GetComponent<PanelController>().Close();
            }
        }

        public void ModulePanelClosed()
        {
            ModulesGroup.SetAllTogglesOff();
        }

        public void SatellitePanelClosed()
        {
            SatelliteButton.ToggleButton.isOn = false;
        }

        public void SetActiveShipIndex(int index)
        {
            if (_activeShipIndex == index)
                return;
            _activeShipIndex = index;
            UpdateModulesGroup();
        }

        public void SelectModule(Game.Module.IModule module)
        {
            // _activeModuleIndex is the slot chosen by the last ModuleToggleSelected, or −1 after
            // every slot has been deselected.
            Game.Data.Player.Fleet.InstallModule(ActiveShip, module, _activeModuleIndex);

            var selectableModules = ModulesGroup.GetComponentsInChildren<Toggle>(true).Where(item => item.interactable);
            var moduleIndex = 0;
            foreach (var toggle in selectableModules)
            {
                // After installing a module, the first empty interactable slot is selected; after
                // a removal (module null), the first filled slot is selected. A slot index past
                // Modules.Count counts as empty. For example, with slots [A, null, B], installing
                // a module picks index 1.
                if ((moduleIndex >= ActiveShip.Modules.Count || ActiveShip.Modules[moduleIndex] == null) != (module == null))
                {
                    toggle.isOn = true;
                    break;
                }
                ++moduleIndex;
            }
        }

        private Game.Ship ActiveShip { get { return _activeShipIndex >= 0 ? Game.Data.Player.Fleet[_activeShipIndex] : null; } }

        public void SelectSatellite(Game.Satellite satellite)
        {
            Game.Data.Player.Fleet.InstallSatellite(ActiveShip, satellite);
        }

        void Update()
        {
            var satelliteFleet = Game.Data.Player.Fleet;
            var updateTime = satelliteFleet.LastUpdateTime;
            if (updateTime > _lastUpadteTime)
            {
                UpdateModulesGroup();
                _lastUpadteTime = updateTime;
            }
        }

        void UpdateModulesGroup()
        {
            var ship = ActiveShip;
            var exists = ship != null;
            if (!exists)
            {
                ModulesGroup.SetAllTogglesOff();
                SatelliteButton.ToggleButton.isOn = false;

                SatelliteButton.ToggleButton.interactable = false;
            }

            SatelliteButton.ToggleButton.interactable = exists;
            // A missing ship is treated as rank 0 when asking how many slots to show.
            var rank = exists ? ship.Rank : 0;
            var modulesCount = Game.Ship.GetModulesCountByRank(rank);

            var itemIndex = 0;
            foreach (Transform item in ModulesGroup.transform)
            {
                var controller = item.GetComponent<ModuleButtonViewModel>();
                var module = ship != null && ship.Modules.Count > itemIndex ? ship.Modules[itemIndex] : null;


                controller.Icon.sprite = module != null ? module.Icon : EmptyModule;
                controller.Icon.gameObject.SetActive(itemIndex < modulesCount);
                controller.Level.text = module != null ? module.Level.ToString() : string.Empty;
                // Slots at or beyond the rank's count lose their icon and interactivity, and any
                // that were on are switched off. With a count of 3, the fourth toggle and all
                // later ones are disabled.
                controller.ToggleButton.interactable = itemIndex < modulesCount;
                if (controller.ToggleButton.isOn && itemIndex >= modulesCount)
                {
                    controller.ToggleButton.isOn = false;
                }
                
                ++itemIndex;
            }

            var satelliteModule = ship != null ? ship.SatelliteModules.FirstOrDefault() : null;
            if (satelliteModule != null)
            {
                SatelliteButton.Icon.gameObject.SetActive(true);
                SatelliteButton.Icon.sprite = satelliteModule.Icon;
                SatelliteButton.Level.text = satelliteModule.Level.ToString();
                SatelliteButton.Size.text = string.Empty;
            }
            else
            {
                SatelliteButton.Icon.gameObject.SetActive(false);
                SatelliteButton.Level.text = string.Empty;
                // With no satellite installed, the button shows the ship's size class instead of a
                // level.
                SatelliteButton.Size.text = exists ? ship.Size.ToString() : string.Empty;
            }
        }
    }
}
