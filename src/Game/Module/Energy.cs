/*
 * Common module for faction 5 that raises ship energy by twice its Power.
 */
namespace Game.Module
{
	public class Energy : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = 5;
	
		public Energy()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			// At Level 1 Power is 0.10, so 100 energy gains round(20) and becomes 120;
			// DisplayPower shows 20 to match.
			ship.Energy += UnityEngine.Mathf.RoundToInt(ship.Energy * Power * 2f);
		}

		protected override string DisplayPower { get { return (100f * Power * 2f).ToString(); } }
	}
}
