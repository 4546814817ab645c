/*
 * Rare module, open to any faction, that adds an auto-repair device. Its spec is loaded by name
 * when the module is built, and its power is scaled by ten times Power.
 */
namespace Game.Module
{
	public class RepairSystem : ModuleBase
	{
		internal const Rarity ModuleRarity = Rarity.Rare;
		internal const bool ModuleAvailableForEnemies = true;
		internal const int ModuleFaction = -1;

		private readonly Ships.DeviceSpecification _spec;

		public RepairSystem()
		{
			_spec = Data.GetExternalDeviceData("AutoRepair").Value;
		}

		public override Rarity Rarity { get { return Rarity.Rare; } }

		public override float CalculatePowerMultiplier(Ships.ShipData data)
		{
			// Rated at 1 + 5×Power, which is 1.5 at Level 1; the price scale uses the same factor.
			return 1f + Power * 5f;
		}

		public override System.Collections.Generic.IEnumerable<Ships.DeviceData> UpdateDevices(System.Collections.Generic.IEnumerable<Ships.DeviceData> devices)
		{
			foreach (var device in devices)
				yield return device;

			var spec = _spec;
			spec.Power *= Power * 10f;
			yield return new Ships.DeviceData(spec, 1, UnityEngine.Vector2.zero, UnityEngine.Color.white);
		}

		/// <summary>
		/// The value is not rounded here, unlike the shield and self-destruct displays, so float
		/// digits can show.
		/// </summary>
		protected override string DisplayPower { get { return (_spec.Power * Power * 10f).ToString(); } }

		protected override float PriceScale { get { return 1f + Power * 5f; } }
	}
}
