/*
 * Declares module rarity and the module contract. A module has catalog properties plus hooks that
 * adjust a ship specification in place and return transformed weapon, device and drone-bay
 * sequences.
 */
using System.Collections.Generic;
using Ships;
using UnityEngine;

namespace Game.Module
{
	public enum Rarity
	{
		Common,
		Rare
	}

	public interface IModule
	{
		string Name { get; }
		string Description { get; }
		int Level { get; }
		int Price { get; }
		Sprite Icon { get; }
        Rarity Rarity { get; }
        float CalculatePowerMultiplier(ShipData data);
		/// <summary>
		/// Takes the specification by ref because ShipSpecification is a struct, so edits to a copy
		/// would be lost.
		/// </summary>
		void UpdateShip(ref ShipSpecification ship);
		IEnumerable<WeaponData> UpdateWeapons(IEnumerable<WeaponData> weapons);
		IEnumerable<DeviceData> UpdateDevices(IEnumerable<DeviceData> devices);
		IEnumerable<DroneBayData> UpdateDroneBays(IEnumerable<DroneBayData> droneBays);
	}
}
