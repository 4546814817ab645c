/*
 * Shop product that, when bought, restores 5 player energy for a price in Research set by the
 * caller. It never reports itself as owned, so it can be bought again. Removing it from the
 * inventory does nothing.
 */
using UnityEngine;
using System;

namespace Game
{
	public class EnergyItem : IProduct
	{
		public EnergyItem(int price)
		{
			Id = "energy5";
			Name = LocalizationManager.GetLocalizedString("$EnergyItem", "5");
			Price = price;
			// The sprite is loaded from Resources on the first read of Icon, not when the item is
			// built.
			_icon = new Lazy<Sprite>(() => Resources.Load<Sprite>("Textures/Gui/energy5"));
		}

		public string Id { get; private set; }

		public string Name { get; private set; }

		public Sprite Icon { get { return _icon.Value; } }

		public Sprite SecondIcon { get { return Icon; } }

		public int Price { get; private set; }

		public Color Color { get { return Plugins.OpenIabFacade.Instance.ShopItemsColor; } }

		public string PriceText { get { return Price.ToString(); } }

		public PriceCurrency PriceCurrency { get { return PriceCurrency.Research; } }

		Lazy<Sprite> _icon;

		public void AddToInventory()
		{
			Data.Player.Energy.Restore(5);
		}

		public bool IsInInventory { get { return false; } }

		public void RemoveFromInventory()
		{
		}
	}
}
