/*
 * Common module for faction 4 that adds a ram device. The device is built from a spec loaded by
 * name, with its power scaled by 20 times Power.
 */
namespace Game.Module
{
	public class Ram : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Common;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = 4;
	
		private readonly Ships.DeviceSpecification _spec;

		public Ram()
		{
			_spec = Data.GetExternalDeviceData("Ram").Value;
		}

		public override Rarity Rarity { get { return Rarity.Common; } }

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// The rating counts only half of Power, which gives 1.05 at Level 1.
			return 1f + Power / 2f;
		}

		public override System.Collections.Generic.IEnumerable<Ships.DeviceData> UpdateDevices(System.Collections.Generic.IEnumerable<Ships.DeviceData> devices)
		{
			foreach (var device in devices)
				yield return device;

			var spec = _spec;
			spec.Power *= Power * 20f;
			yield return new Ships.DeviceData(spec, 1, UnityEngine.Vector2.zero, new UnityEngine.Color(1f, 1f, 0.8f));
		}

		/// <summary>
		/// Shown as a percent: spec power 0.5 at Level 1 gives round(100*0.5*0.1*20) = 100.
		/// </summary>
		protected override string DisplayPower { get { return UnityEngine.Mathf.RoundToInt(100f * _spec.Power * Power * 20f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power / 2f; } }
	}
}
