/*
 * Rare module that is kept from enemies and adds a self-destruct device. The device spec's power
 * is scaled by ten times Power.
 */
namespace Game.Module
{
	public class SelfDestruct : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Rare;
		internal const bool ModuleAvailableForEnemies = false;
		internal const int ModuleFaction = -1;

		private readonly Ships.DeviceSpecification _spec;

		public SelfDestruct()
		{
			_spec = Data.GetExternalDeviceData("SelfDestruct").Value;
		}

		public override Rarity Rarity { get { return Rarity.Rare; } }

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// Rating and price scale both use 1 + 3×Power, which is 1.3 at Level 1.
			return 1f + Power * 3f;
		}

		public override System.Collections.Generic.IEnumerable<Ships.DeviceData> UpdateDevices(System.Collections.Generic.IEnumerable<Ships.DeviceData> devices)
		{
			// Existing devices are yielded first and untouched, and the self-destruct device comes
			// last.
			foreach (var device in devices)
				yield return device;

			var spec = _spec;
			spec.Power *= Power * 10f;
			yield return new Ships.DeviceData(spec, 1, UnityEngine.Vector2.zero, new UnityEngine.Color(1f, 0.5f, 0.2f));
		}

		/// <summary>
		/// Spec power 10 at Level 1 is shown as round(10*0.1*10) = 10.
		/// </summary>
		protected override string DisplayPower { get { return UnityEngine.Mathf.RoundToInt(_spec.Power * Power * 10f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power * 3f; } }
	}
}
