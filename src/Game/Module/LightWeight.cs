/*
 * Common module, open to any faction, that cuts ship weight by 2×Power but never below 0.5.
 */
namespace Game.Module
{
	public class LightWeight : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1;

		public LightWeight()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			ship.Weight = UnityEngine.Mathf.Max(0.5f, ship.Weight - 2f * Power);
		}

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			var weight = UnityEngine.Mathf.Max(0.5f, data.Ship.Weight - 2f * Power);
			// Weight 3 at Level 1 drops to 2.8, giving 1 + 0.4*3/2.8 ≈ 1.43, so lighter results
			// get a higher rating.
			return 1f + 0.4f * data.Ship.Weight / weight;
		}

		protected override string DisplayPower { get { return (200f * Power).ToString(); } }
	}
}
