/*
 * Sorts every concrete top-level class in the Game.Module namespace by rarity, by whether enemies
 * may use it, and by faction. It reads each class's non-public static ModuleRarity,
 * ModuleAvailableForEnemies and ModuleFaction constants by reflection. The static constructor
 * builds every list once. The faction lookups then return those arrays, and a faction with no
 * modules of its own falls back to the faction-free list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Game
{
	public static class ModuleClassification
	{
		public static readonly Type[] CommonModules;
		public static readonly Type[] RareModules;

		public static readonly Type[] CommonEnemyModules;
		public static readonly Type[] RareEnemyModules;

		static readonly Dictionary<int, Type[]> _factionCommonModules;
		static readonly Dictionary<int, Type[]> _factionRareModules;

		static ModuleClassification()
		{
			// Abstract ModuleBase is skipped, but every other top-level class in Game.Module must
			// declare all three constants; otherwise GetField returns null and type initialization
			// fails.
			var moduleTypes = Assembly.GetExecutingAssembly().GetTypes().Where(item => item.IsClass && !item.IsNested && !item.IsAbstract && item.Namespace == "Game.Module").ToArray();
			CommonModules = moduleTypes.Where(item => GetValue<Module.Rarity>(item, "ModuleRarity") == Module.Rarity.Common).ToArray();
			RareModules = moduleTypes.Where(item => GetValue<Module.Rarity>(item, "ModuleRarity") == Module.Rarity.Rare).ToArray();

			CommonEnemyModules = CommonModules.Where(item => GetValue<bool>(item, "ModuleAvailableForEnemies")).ToArray();
			RareEnemyModules = RareModules.Where(item => GetValue<bool>(item, "ModuleAvailableForEnemies")).ToArray();

			_factionCommonModules = InitFactionModules(CommonModules);
			_factionRareModules = InitFactionModules(RareModules);
		}

		public static Type[] FactionCommonModules(int faction)
		{
			// A negative faction means any faction, so the full list comes back, faction-specific
			// modules included.
			if (faction < 0)
				return CommonModules;

			Type[] res;
			// A faction with no modules of its own gets the key -1 list, which holds only
			// faction-free modules.
			return _factionCommonModules.TryGetValue(faction, out res) ? res : _factionCommonModules[-1];
		}

		public static Type[] FactionRareModules(int faction)
		{
			if (faction < 0)
				return RareModules;

			Type[] res;
			return _factionRareModules.TryGetValue(faction, out res) ? res : _factionRareModules[-1];
		}

		/// <summary>
		/// Groups modules by faction. Each faction's array holds its own modules followed by all
		/// faction-free ones, and key -1 holds only the faction-free ones. For example, Defense
		/// (faction 3) ends up under key 3 together with FireRate, while key -1 holds FireRate
		/// without Defense.
		/// </summary>
		static Dictionary<int, Type[]> InitFactionModules(IEnumerable<Type> modules)
		{
			var classFactionModules = new Dictionary<int, List<Type>>();
			var classAnyFactionModules = new List<Type>();
			foreach (var type in modules)
			{
				var classFaction = GetValue<int>(type, "ModuleFaction");
				if (classFaction < 0)
				{
					classAnyFactionModules.Add(type);
					continue;
				}

				List<Type> classTypes;
				if (!classFactionModules.TryGetValue(classFaction, out classTypes))
					classFactionModules.Add(classFaction, classTypes = new List<Type>());
				classTypes.Add(type);
			}

			foreach (var kv in classFactionModules)
				kv.Value.AddRange(classAnyFactionModules);
			// This is set after the loop so the -1 list is not extended with itself. It is set
			// even when no module has a faction, and the lookups' fallback relies on that.
			classFactionModules[-1] = classAnyFactionModules;

			return classFactionModules.ToDictionary(item => item.Key, item => item.Value.ToArray());
		}

		static T GetValue<T>(Type type, string fieldName)
		{
			// Literal constants are static fields, so GetValue(null) can read them.
			return (T)type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}
	}
}
