/*
 * Rare module, open to any faction, that adds an energy-shield device to the ship. The device spec
 * is loaded by name when the module is built, and its power is scaled by ten times Power.
 */
namespace Game.Module
{
	public class EnergyShield : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Rare;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1;

		private readonly Ships.DeviceSpecification _spec;

		public EnergyShield()
		{
			_spec = Data.GetExternalDeviceData("EnergyShield").Value;
		}

		public override Rarity Rarity { get { return Rarity.Rare; } }

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// The rating grows with shield power relative to the hull: spec power 5, Power 0.10
			// and 100 hit points give 1 + 2*5*0.1*10/100 = 1.1.
			return 1f + 2f * _spec.Power * Power * 10f / data.Ship.HitPoints;
		}

		public override System.Collections.Generic.IEnumerable<Ships.DeviceData> UpdateDevices(System.Collections.Generic.IEnumerable<Ships.DeviceData> devices)
		{
			// Existing devices pass through unchanged, and the shield is appended after all of
			// them.
			foreach (var device in devices)
				yield return device;

			var spec = _spec;
			spec.Power *= Power * 10f;
			yield return new Ships.DeviceData(spec, 1, UnityEngine.Vector2.zero, new UnityEngine.Color(0.5f, 1f, 1f));
		}

		protected override string DisplayPower { get { return UnityEngine.Mathf.RoundToInt(_spec.Power * Power * 10f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power * 5f; } }
	}
}
