/*
 * Panel that merges several selected modules of one type into a single module one level above the
 * highest of them. Open calls TryConvertItems to compute the result module and the price, then
 * shows or hides the panel. UpdateContent enables the button only when the result level is allowed
 * at the current star and the player can pay. Pressing it charges the price, swaps the modules in
 * the fleet and clears the state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
	public class UpgradeResultPanelViewModel : MonoBehaviour
	{
		public AudioClip UpgradeSound;
        public RectTransform InUseWarning;
        public Text         PriceText;
		public RectTransform OutOfMoneyLabel;
		public WorkshopPanelItemViewModel ResultItem;
		public Button       UpgradeButton;
		public Text         LevelTooHighLabel;

		public void Open(System.Collections.Generic.IEnumerable<Game.Module.IModule> selectedItems, bool itemInUse)
		{
			if (TryConvertItems(selectedItems))
			{
				// TryConvertItems must run first, because UpdateContent reads _module and _price.
				_selectedItems = selectedItems;

				this.GetComponent<PanelController>().Open();

				UpdateContent(itemInUse);
			}
			else
			{
				_selectedItems = null;

				_module  = null;

				this.GetComponent<PanelController>().Close();
			}
		}

		public void UpgradeButtonPressed()
		{
			SoundManager.Instance.Play(UpgradeSound);

			var player = Game.Data.Player;

			// Money is charged without a check here. The button is interactable only when
			// UpdateContent found enough money.
			player.Money -= _price;

			var modulesOfActiveShips = new System.Collections.Generic.HashSet<Game.Module.IModule>(from ship in Game.Data.Player.Fleet.ActiveShips
			                                                                        				where ship != null
			                                                                        				from module in ship.Modules ?? System.Linq.Enumerable.Empty<Game.Module.IModule>()
            																						select module);

			// If any selected module is fitted on an active ship, the new module takes that slot
			// through Replace, and the other selected modules are removed.
			var removeItem = _selectedItems.Where(item => modulesOfActiveShips.Contains(item)).FirstOrDefault();

			if (removeItem != null)
			{
				player.Fleet.Replace(removeItem, _module);

				foreach (var item in _selectedItems)
				{
					if (removeItem != item)
						player.Fleet.Remove(item);
				}

			}
			else
			{
				player.Fleet.Add(_module);

				foreach (var item in _selectedItems)
				{
					player.Fleet.Remove(item);
				}
			}

			_selectedItems = null;
			_module  = null;

			this.GetComponent<PanelController>().Close();
		}

		private void UpdateContent(bool itemInUse)
		{
			// The result may not exceed the default upgrade level of the current star's level.
			bool levelOk = _module.Level <= Game.Data.RewardGenerator.DefaultModuleUpgradeLevel(Game.Data.CurrentStar.Level);
            
            InUseWarning.gameObject.SetActive(itemInUse);
            ResultItem.Icon.sprite = _module.Icon;
            ResultItem.Icon.color = Game.ModuleItem.RarityToColor(_module.Rarity);
            ResultItem.InfoText.text = LocalizationManager.GetLocalizedString("$ModuleLevel", _module.Level.ToString());
            PriceText.text = _price.ToString();
			var haveMoney = Game.Data.Player.Money >= _price;
			PriceText.gameObject.SetActive(levelOk);
			OutOfMoneyLabel.gameObject.SetActive(levelOk && !haveMoney);
			LevelTooHighLabel.gameObject.SetActive(!levelOk);
			UpgradeButton.interactable = levelOk && haveMoney;
		}

		private bool TryConvertItems(System.Collections.Generic.IEnumerable<Game.Module.IModule> selectedItems)
		{
			if (!selectedItems.Any())
			{
				_module  = null;
				_price = 0;

				return false;
			}

			// check all items are of the same type
			var type  = selectedItems.First().GetType();
			var level = 0;
			foreach (var item in selectedItems)
			{
				// Level is the highest level seen before a type mismatch. On a mismatch it is
				// ignored, because the method then fails.
				level = Mathf.Max(level, item.Level);
				if (type != item.GetType())
				{
					type = null;
					break;
				}
			}

			if (type != null)
			{
				// The result is one level above the highest input.
				_module  = Game.ModuleExtension.CreateInstance(type, level + 1);
				float batteryCost = 1f;
				foreach (var item in selectedItems)
				{
					// Each input pays off part of the cost: an item at the top level pays half,
					// one level lower a quarter, and so on. Example: inputs at levels 3 and 2
					// leave 1 - 0.5 - 0.25 = 0.25.
					batteryCost -= Mathf.Pow(0.5f, 1 + level - item.Level);
				}
				// A negative remainder is clamped to 0. Two top-level inputs therefore cost only
				// the base 10, and 0.25 of a 400 price gives 10 + 2 * 100 = 210.
				_price = 10 + 2 * Mathf.RoundToInt(Mathf.Max(0, batteryCost * _module.Price));
				return true;
			}

			_module  = null;
			_price = 0;

			return false;
		}

		private System.Collections.Generic.IEnumerable<Game.Module.IModule> _selectedItems;
		private Game.Module.IModule _module;
		private int           _price;
	}
}
