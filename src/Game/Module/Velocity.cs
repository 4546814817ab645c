/*
 * Common module for faction 1 that adds 5×Power to the ship's engine power.
 */
namespace Game.Module
{
	public class Velocity : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = 1;

		public Velocity()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			ship.EnginePower += Power * 5f;
		}

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// The rating is the relative engine gain: engine power 5 at Level 1 gives (5 + 0.5)/5
			// = 1.1.
			return (data.Ship.EnginePower + Power * 5f) / data.Ship.EnginePower;
		}

		protected override string DisplayPower { get { return (Power * 5f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power; } }
	}
}
