/*
 * Shared base for ship modules. Level drives Power, which starts at 0.09 and adds 0.01 per level,
 * and Power then feeds the shown description, the price and each ship change. Name, description
 * and icon are looked up from the concrete class name. The Update hooks leave the ship and its
 * equipment unchanged by default, so a subclass overrides only what it alters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Module
{
	public abstract class ModuleBase : IModule
	{
		public int Level { get; set; }

		public abstract Rarity Rarity { get; }

		public virtual string Name { get { return LocalizationManager.GetLocalizedString("$" + GetType().Name + "Module"); } }

		public virtual string Description { get { return LocalizationManager.GetLocalizedString("$" + GetType().Name + "ModuleInfo", DisplayPower); } }

		public virtual Sprite Icon { get { return Resources.Load<Sprite>("Textures/Gui/Modules/" + GetType().Name); } }

		/// <summary>
		/// With the default scale, Level 1 gives 20 + round(5*1.1*1.1*1) = 20 + round(6.05) = 26.
		/// </summary>
		public virtual int Price { get { return 20 + Mathf.RoundToInt(5f * PriceScale * PriceScale * Level * Level); } }

		/// <summary>
		/// The default rating is 1.1 at Level 1; subclasses replace it to fit their own effect.
		/// </summary>
		public virtual float CalculatePowerMultiplier(Ships.ShipData data)
		{
			return 1f + Power;
		}

		public virtual void UpdateShip(ref Ships.ShipSpecification ship)
		{
		}

		public virtual IEnumerable<Ships.WeaponData> UpdateWeapons(IEnumerable<Ships.WeaponData> weapons)
		{
			return weapons;
		}

		public virtual IEnumerable<Ships.DeviceData> UpdateDevices(IEnumerable<Ships.DeviceData> devices)
		{
			return devices;
		}

		public virtual IEnumerable<Ships.DroneBayData> UpdateDroneBays(IEnumerable<Ships.DroneBayData> droneBays)
		{
			return droneBays;
		}

		protected virtual string DisplayPower { get { return (100f * Power).ToString(); } }

		protected virtual float PriceScale { get { return 1f + Power; } }

		/// <summary>
		/// Level 1 gives 0.10; Level 0 still gives 0.09.
		/// </summary>
		protected virtual float Power { get { return 0.09f + 0.01f * Level; } }
	}
}
