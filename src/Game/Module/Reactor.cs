/*
 * Common module, open to any faction, that raises the energy recharge rate by twice its Power.
 */
namespace Game.Module
{
	public class Reactor : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1; 

		public Reactor()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			// Level 1 multiplies the rate by 1.2, which the description shows as 20.
			ship.EnergyRechargeRate *= 1f + Power * 2f;
		}

		protected override string DisplayPower { get { return (100f * Power * 2f).ToString(); } }
	}
}
