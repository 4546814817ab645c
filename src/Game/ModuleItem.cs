/*
 * Presents a module as a shop product priced in credits. Its id is the module's "Type-Level"
 * string, and its name, icon and price come from the module, with the color taken from its rarity.
 * Ownership is checked against the player's fleet by module class and level, not by instance.
 */
using UnityEngine;
using System.Linq;

namespace Game
{
	public class ModuleItem : IProduct
	{
		public ModuleItem(Module.IModule module)
		{
			_module = module;
		}

		public string Id { get{ return _module.ConvertToStirng(); } }

		public string Name { get{ return _module.Name + " - " + _module.Level; } }

		public Sprite Icon { get { return _module.Icon; } }

		public Sprite SecondIcon { get { return Icon; } }

		public int Price { get { return _module.Price; } }

		public string PriceText { get { return Price.ToString(); } }

		public Color Color { get { return RarityToColor(_module.Rarity); } }

		public int ModuleLevel { get { return _module.Level; } }

		public PriceCurrency PriceCurrency { get { return PriceCurrency.Credits; } }

		public void AddToInventory()
		{
			Data.Player.Fleet.Add(_module);
		}

		public bool IsInInventory
		{
			// Any fleet module of the same class and level counts, so an equal copy bought
			// elsewhere also shows as owned.
			get { return Data.Player.Fleet.Modules.Any(item => item.GetType() == _module.GetType() && item.Level == _module.Level); }
		}

		public void RemoveFromInventory()
		{
			var fleet = Data.Player.Fleet;
			// Removes the first matching fleet module; First throws if nothing matches.
			fleet.Remove(fleet.Modules.First(item => item.GetType() == _module.GetType() && item.Level == _module.Level));
		}

		/// <summary>
		/// Rarities other than Rare get the common color; both colors use alpha 0.5.
		/// </summary>
		public static Color RarityToColor(Module.Rarity rarity)
		{
			switch (rarity)
			{
				case Module.Rarity.Rare:
					return new Color(0.8f, 0.8f, 0.6f, 0.5f);
				default:
				case Module.Rarity.Common:
					return new Color(0.6f, 0.8f, 0.6f, 0.5f);
			}
		}

		Module.IModule _module;
	}
}
