/*
 * Wraps satellite data with a level that raises price, threat, rank requirement and weapon damage.
 * ToString and FromString round-trip it as "Id/Level". IsAllowed checks a ship's rank and size
 * against the requirements.
 */
using UnityEngine;

namespace Game
{
	public class Satellite
	{
		public Satellite(Ships.SatelliteData data)
		{
			_data = data;
			Level = 1;
		}

		public override string ToString()
		{
			return _data.Id + "/" + Level;
		}

		public static Satellite FromString(string data)
		{
			int divide = data.IndexOf('/');
			// Splits at the first slash; if there is no slash, Substring(0, -1) throws.
			return new Satellite(Game.Data.GetSatelliteData(data.Substring(0, divide))) { Level = System.Convert.ToInt32(data.Substring(divide+1)) };
		}

		public Sprite Icon { get { return _data.Satellite.Sprite; } }

		public int Level { get; set; }

		/// <summary>
		/// Level 1 costs exactly the base price; Level 3 costs 0.9 + 0.9 = 1.8 times it.
		/// </summary>
		public int Price { get { return Mathf.RoundToInt(_data.Satellite.Price * (0.9f + 0.1f * Level * Level)); } }

		/// <summary>
		/// Integer math: threat 50 stays 50 at Level 1 and becomes 50*110/100 = 55 at Level 11.
		/// </summary>
		public int ThreatLevel { get { return _data.Satellite.ThreatLevel * (99 + Level) / 100; } }

		public string Id { get { return _data.Id; } }

		public string Name { get { return LocalizationManager.GetLocalizedString(_data.Satellite.Name); } }

		/// <summary>
		/// One rank is added per five levels, capped at Ship.MaxRank.
		/// </summary>
		public int LevelRequirement { get { return Mathf.Min(Ship.MaxRank, _data.Satellite.LevelRequirement + Level / 5); } }

		public Ships.SizeClass SizeRequirement { get { return _data.Satellite.SizeRequirement; } }

		public bool IsAllowed(Ship ship)
		{
			return ship != null && LevelRequirement <= ship.Rank && (SizeRequirement == Ships.SizeClass.Any || SizeRequirement == ship.Size);
		}

		public Ships.SatelliteData Data
		{
			get
			{
				var weapon = _data.Weapon;
				// Damage is scaled by Power, which is 1.0 at Level 1 and rises 1% per level; the
				// other parts are reused as given.
				weapon.Damage *= Power;

				return new Ships.SatelliteData(_data.Id, _data.Satellite, weapon, _data.Barrels, _data.Color);
			}
		}

		float Power { get { return 0.99f + Level * 0.01f; } }

		Ships.SatelliteData _data;
	}
}
