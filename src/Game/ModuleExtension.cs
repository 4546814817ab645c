/*
 * Turns a module into a "TypeName-Level" string and back again, and creates modules of a given
 * type and level by reflection.
 */
using System;

namespace Game
{
	public static class ModuleExtension
	{
		public static string ConvertToStirng(this Module.IModule module)
		{
			return module.GetType().Name + "-" + module.Level;
		}

		public static Module.IModule FromString(this string data)
		{
			// Splits at the first dash, so "Defense-3" gives Defense at Level 3; if the part after
			// the dash is not a number, Convert throws.
			int divide = data.IndexOf('-');
			if (divide < 0)
				throw new ArgumentException("bad data format: " + data);

			var itemName = data.Substring(0, divide);
			int level = Convert.ToInt32(data.Substring(divide + 1));
			return CreateInstance(itemName, level);
		}

		public static Module.IModule CreateInstance(this Type type, int level)
		{
			var module = Activator.CreateInstance(type);
			// Relies on a public settable Level property, such as the one ModuleBase provides.
			type.GetProperty("Level").SetValue(module, level, null);
			return (Module.IModule)module;
		}

		public static Module.IModule CreateInstance(string typeName, int level)
		{
			// Only the plain type name is given, so the lookup covers this assembly and the core
			// library.
			var type = Type.GetType("Game.Module." + typeName);
			if (type == null)
				throw new ArgumentException("type not found: " + typeName);

			return CreateInstance(type, level);
		}
	}
}
