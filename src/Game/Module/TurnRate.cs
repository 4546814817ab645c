/*
 * Common module, open to any faction, that adds 5×Power to the ship's turn rate.
 */
namespace Game.Module
{
	public class TurnRate : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1;

		public TurnRate()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			ship.TurnRate += Power * 5f;
		}

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// The rating counts only half of the real gain: turn rate 2 at Level 1 gives (2 +
			// 0.25)/2 = 1.125.
			return (data.Ship.TurnRate + Power * 2.5f) / data.Ship.TurnRate;
		}

		protected override string DisplayPower { get { return (Power * 5f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power / 2f; } }
	}
}
