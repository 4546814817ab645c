/*
 * Product that costs its count in Research and grants that same count of research points. It
 * counts as owned whenever the player holds at least that many points.
 */
using UnityEngine;
using System;

namespace Game
{
	public class ResearchPointsItem : IProduct
	{
		public ResearchPointsItem(int count)
		{
			// An id such as "50_research" is the key that shops use to match saved purchase
			// counts.
			Id = count + "_research";
			Name = count.ToString();
			Price = count;
			_icon = new Lazy<Sprite>(() => Resources.Load<Sprite>("Textures/Gui/Nuclear"));
		}

		public string Id { get; private set; }

		public string Name { get; private set; }

		public Sprite Icon { get { return _icon.Value; } }

		public Sprite SecondIcon { get { return Icon; } }

		public int Price { get; private set; }

		public Color Color { get { return new Color(0.0f, 1.0f, 1.0f, 0.5f); } }

		public string PriceText { get { return Price.ToString(); } }

		public PriceCurrency PriceCurrency { get { return PriceCurrency.Research; } }

		Lazy<Sprite> _icon;

		public void AddToInventory()
		{
			Data.Player.Research += Price;
		}

		/// <summary>
		/// RemoveFromInventory takes the same amount back, even if that leaves the balance lower.
		/// </summary>
		public bool IsInInventory { get { return Data.Player.Research >= Price; } }

		public void RemoveFromInventory()
		{
			Data.Player.Research -= Price;
		}
	}
}
