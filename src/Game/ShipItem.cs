using UnityEngine;
using System.Linq;

namespace Game
{
	public class ShipItem : IProduct
	{
		public ShipItem(Ships.ShipData data)
		{
			_data = data;
		}

		public string Id { get { return _data.Ship.Id; } }

		public string Name { get { return LocalizationManager.GetLocalizedString(_data.Ship.Name); } }

		public Sprite Icon { get { return _data.Ship.Icon; } }

		public Sprite SecondIcon { get { return Icon; } }

		public int Price { get { return _data.Ship.Price; } }

		public string PriceText { get { return Price.ToString(); } }

		public Color Color { get { return ModuleItem.RarityToColor(_data.Ship.Rarity == Ships.ShipRarity.Common ? Module.Rarity.Common : Module.Rarity.Rare); } }

		public PriceCurrency PriceCurrency { get { return PriceCurrency.Credits; } }

		/// <summary>
		/// Adds a new ship of this kind, with no experience and no modules.
		/// </summary>
		public void AddToInventory()
		{
			Data.Player.Fleet.Add(new Ship(_data));
		}

		public bool IsInInventory { get { return Data.Player.Fleet.Ships.Any(item => item.Id == Id); } }

		/// <summary>
		/// Removes an owned ship of this kind; First throws when there is none.
		/// </summary>
		public void RemoveFromInventory()
		{
			var fleet = Data.Player.Fleet;
			fleet.Remove(fleet.Ships.First(item => item.Id == Id));
		}

		Ships.ShipData _data;
	}
}
