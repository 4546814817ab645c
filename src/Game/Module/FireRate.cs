/*
 * Common module, open to any faction, that multiplies every weapon's fire rate by 1 + Power, which
 * is 1.1 at Level 1.
 */
namespace Game.Module
{
	public class FireRate : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1;
 
		public FireRate()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override System.Collections.Generic.IEnumerable<Ships.WeaponData> UpdateWeapons(System.Collections.Generic.IEnumerable<Ships.WeaponData> weapons)
		{
			foreach (var weapon in weapons)
			{
				var spec = weapon.Weapon;
				spec.FireRate *= Power + 1f;
				// A new WeaponData is yielded for each weapon, keeping its barrels and color.
				yield return new Ships.WeaponData(spec, weapon.Barrels, weapon.Color);
			}
		}
	}
}
