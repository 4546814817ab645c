/*
 * Tracks how much of one product a shop has left. Buy checks and charges the player in the
 * product's currency, moves one unit from Count to PurchasedCount, grants the product and raises
 * the purchase event. Remove replays purchases that were saved earlier.
 */
using UnityEngine;
using System;

namespace Game
{
	public class ProductForSale
	{
		public ProductForSale(IProduct product, int count = 1)
		{
			Product = product;
			Count = count;
		}

		public event Action OnPurchasedEvent = () => { };

		public IProduct Product { get; private set; }

		public int Count { get; private set; }

		public int PurchasedCount { get; private set; }

		public void Buy()
		{
			var player = Data.Player;
			// Only zero blocks a purchase; a negative Count just keeps falling, and Remove treats
			// negative as unlimited stock.
			if (Count == 0)
				throw new InvalidOperationException("can't buy " + Product.Name);

			// Currencies other than Credits and Research are not charged.
			switch (Product.PriceCurrency)
			{
				case PriceCurrency.Credits:
					if (player.Money < Product.Price)
						throw new InvalidOperationException("can't buy " + Product.Name);

					player.Money -= Product.Price;
					break;
				case PriceCurrency.Research:
					if (player.Research < Product.Price)
						throw new InvalidOperationException("can't buy " + Product.Name);

					player.Research -= Product.Price;
					break;
			}

			--Count;
			++PurchasedCount;
			Product.AddToInventory();
			OnPurchasedEvent();
		}

		public void Remove(int quantity)
		{
			if (Count < 0)
			{
				PurchasedCount += quantity;
			}
			else
			{
				// Clamped to stock: with Count 1 and 3 saved purchases, only 1 is removed and
				// recorded.
				quantity = Mathf.Min(Count, quantity);
				Count -= quantity;
				PurchasedCount += quantity;
			}
		}
	}
}
