/*
 * A credits amount as an IProduct, where the count is the Name and Price. The player's money is
 * its inventory: adding raises Money by the count, and it counts as owned while Money is at least
 * that much.
 */
using UnityEngine;
using System;

namespace Game
{
	public class MoneyItem : IProduct
	{
		public MoneyItem(int count)
		{
			Id = count + "_credits";
			Name = count.ToString();
			Price = count;
			// The sprite is loaded only on the first read of Icon or SecondIcon.
			_icon = new Lazy<Sprite>(() => Resources.Load<Sprite>("Textures/Gui/Credits"));
		}

		public string Id { get; private set; }

		public string Name { get; private set; }

		public Sprite Icon { get { return _icon.Value; } }

		public Sprite SecondIcon { get { return Icon; } }

		public int Price { get; private set; }

		public Color Color { get { return new Color(1.0f, 1.0f, 0.0f, 0.5f); } }

		public string PriceText { get { return Price.ToString(); } }

		public PriceCurrency PriceCurrency { get { return PriceCurrency.Credits; } }

		Lazy<Sprite> _icon;

		public void AddToInventory()
		{
			Data.Player.Money += Price;
		}

		public bool IsInInventory { get { return Data.Player.Money >= Price; } }

		public void RemoveFromInventory()
		{
			Data.Player.Money -= Price;
		}
	}
}
