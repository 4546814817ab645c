/*
 * Loads every saved part at startup and writes back only the changed ones. Save needs Load first,
 * because each property is null until Load sets it. Each part lives in its own file under
 * Application.persistentDataPath; a missing file reads as null, which every Deserialize turns into
 * a fresh default part.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Game.Storage
{
    /// <summary>
    /// The saved parts of the game, each in its own file &lt;persistentDataPath&gt;/&lt;part&gt;.dat.
    /// </summary>
    public static class Manager
    {
        public static GameData Game { get; private set; }
        public static PlayerData Player { get; private set; }
        public static ChallengeData Challenges { get; private set; }
        public static LabData Events { get; private set; }
        public static ShopData Shop { get; private set; }
        public static PurchasesData Purchases { get; private set; }
        public static AchievementsData Achievements { get; private set; }
        public static LabData Lab { get; private set; }

        public static void Load()
        {
            // Each part's Deserialize gets the bytes of the file named after it; these names must
            // match the ones used in Save.
            Game = GameData.Deserialize(Read("Game"));
            Player = PlayerData.Deserialize(Read("Player"));
            Challenges = ChallengeData.Deserialize(Read("Challenges"));
            Events = LabData.Deserialize(Read("Events"));
            Shop = ShopData.Deserialize(Read("Shop"));
            Purchases = PurchasesData.Deserialize(Read("Purchases"));
            Achievements = AchievementsData.Deserialize(Read("Achievements"));
            Lab = LabData.Deserialize(Read("Lab"));
        }

        /// <summary>
        /// Writes only the parts changed since they were last written.
        /// </summary>
        public static void Save()
        {
            // Each Serialize clears its part's IsChanged, so a second Save with no changes in
            // between writes nothing.
            if (Game.IsChanged) Write("Game", Game.Serialize());
            if (Player.IsChanged) Write("Player", Player.Serialize());
            if (Challenges.IsChanged) Write("Challenges", Challenges.Serialize());
            if (Events.IsChanged) Write("Events", Events.Serialize());
            if (Shop.IsChanged) Write("Shop", Shop.Serialize());
            if (Purchases.IsChanged) Write("Purchases", Purchases.Serialize());
            if (Achievements.IsChanged) Write("Achievements", Achievements.Serialize());
            if (Lab.IsChanged) Write("Lab", Lab.Serialize());
        }

        private static string FilePath(string part)
        {
            // For example the part "Game" becomes Game.dat inside the persistent data folder.
            return Path.Combine(Application.persistentDataPath, part + ".dat");
        }

        private static byte[] Read(string part)
        {
            var path = FilePath(part);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        private static void Write(string part, IEnumerable<byte> data)
        {
            // ToArray runs the part's serializer in full before the file is replaced with the
            // result.
            File.WriteAllBytes(FilePath(part), data.ToArray());
        }
    }
}
