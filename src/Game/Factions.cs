/*
 * Faction ids, with -1 meaning undefined, plus a validity check.
 */
namespace Game
{
	public static class Factions
	{
		public const int Undefined = -1;

		public static int Count { get { return 6; } }

		public static bool IsDefined(int id)
		{
			return id >= 0 && id <= 6;
		}
	}
}
