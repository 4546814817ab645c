/*
 * Common module for faction 3 that raises ship hit points and every drone bay's hit-point
 * multiplier by the module's Power fraction.
 */
namespace Game.Module
{
	public class Defense : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = 3;
	
		public Defense()
		{
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override void UpdateShip(ref Ships.ShipSpecification ship)
		{
			// At Level 1 Power is 0.10, so 200 hit points become 200 + round(20) = 220.
			ship.HitPoints += UnityEngine.Mathf.RoundToInt(ship.HitPoints * Power);
		}

		public override System.Collections.Generic.IEnumerable<Ships.DroneBayData> UpdateDroneBays(System.Collections.Generic.IEnumerable<Ships.DroneBayData> droneBays)
		{
			foreach (var item in droneBays)
			{
				var spec = item.DroneBay;
				// Each incoming bay is rebuilt as a new DroneBayData with the scaled spec, yielded
				// lazily.
				spec.HitPointsMultiplier *= Power + 1f;
				yield return new Ships.DroneBayData(spec, item.Drone, item.Position, item.Color);
			}
		}
	}
}
