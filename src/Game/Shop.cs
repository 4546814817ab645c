/*
 * Builds the stock of a star's shop and keeps its purchase counts in storage. The constructor
 * generates the items, replays the saved "Id:Count" pairs onto them, and subscribes each item so
 * that every count is saved after any purchase. Items yields the generated stock first, then the
 * products from the in-app purchase facade, whose purchases are not saved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class Shop
	{
		List<ProductForSale> _items;
		readonly int _faction;
		readonly int _level;
		readonly int _id;

		public Shop(int star, int level, int factionId)
		{
			_id = star;
			_level = level;
			_faction = factionId;
			Initialize();
		}

		public IEnumerable<ProductForSale> Items
		{
			get
			{
				foreach (var item in _items)
					yield return item;

				foreach (var item in Plugins.OpenIabFacade.Instance.GetAvailableProducts())
					yield return item;
			}
		}

		void Initialize()
		{
			_items = GenerateItems();

			// update items to show purchased
			var loaded = new Dictionary<string, int>();
			// The saved string is space-separated "Id:Count" pairs, as written by SavePurchases.
			var itemsString = Storage.Manager.Shop.GetPurchases(_id);
			foreach (var item in itemsString.Split(' '))
			{
				if (string.IsNullOrEmpty(item))
					continue;

				var itemSplit = item.Split(':');
				var itemId = itemSplit[0];
				var itemCount = Convert.ToInt32(itemSplit[1]);
				// A saved string that repeats an id makes Add throw.
				loaded.Add(itemId, itemCount);
			}

			foreach (var item in _items)
			{
				int count;
				// Matched by product id, so saved counts only apply if regeneration yields the
				// same ids.
				if (loaded.TryGetValue(item.Product.Id, out count))
					item.Remove(count);

				item.OnPurchasedEvent += SavePurchases;
			}
		}

		void SavePurchases()
		{
			var purchases = string.Join(" ", _items.Select(item => item.Product.Id + ":" + item.PurchasedCount).ToArray());
			Storage.Manager.Shop.SetPurchases(_id, purchases);
		}

		List<ProductForSale> GenerateItems()
		{
			var res = new List<ProductForSale>();
			// fixed first items in the shop #0
			if (_id == 0)
			{
				res.Add(new ProductForSale(new ModuleItem(new Module.Attack { Level = 1 })));
				res.Add(new ProductForSale(new ModuleItem(new Module.Defense { Level = 1 })));
			}
			else
			{
				IProduct itemShip = Data.RewardGenerator.GetRandomFactionShip(_level, _faction, _id);
				res.Add(new ProductForSale(itemShip));

				// Seeded by star id plus the game seed, so a star gets the same one or two modules
				// each time within one game.
				var rnd = new System.Random(_id + Storage.Manager.Game.Seed);
				var items = 1 + rnd.Next(2);
				foreach (var item in Data.RewardGenerator.GetRandomCommonModules(_level, items, _id, _faction))
					res.Add(new ProductForSale(item));
			}

			if (!Storage.Manager.Purchases.RemoveAds)
				res.Add(new ProductForSale(new EnergyItem(20 + UnityEngine.Mathf.Max(1, _level) * 10)));

			return res;
		}
	}
}
