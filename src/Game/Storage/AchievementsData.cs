/*
 * Keeps the ids of the ships the player has unlocked and saves them as a version, a count and the
 * ids, which Deserialize reads back in that order. IsChanged tells Storage.Manager.Save whether to
 * rewrite the file.
 */
using System.Collections.Generic;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// The ships the player has ever owned.
    /// </summary>
    public class AchievementsData
    {
        private readonly HashSet<string> _unlockedShips = new HashSet<string>();

        public AchievementsData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public void UnlockShip(string id)
        {
            // HashSet.Add returns false for an id already held, so a repeat unlock leaves
            // IsChanged as it was.
            IsChanged |= _unlockedShips.Add(id);
        }

        public IEnumerable<byte> Serialize()
        {
            // Serialize is an iterator, so this reset and the writing happen only when the bytes
            // are enumerated, as Manager.Write does with ToArray.
            IsChanged = false;
            foreach (var b in Helpers.Serialize(CurrentVersion))
                yield return b;
            foreach (var b in Helpers.Serialize(_unlockedShips.Count))
                yield return b;
            foreach (var id in _unlockedShips)
                foreach (var b in Helpers.Serialize(id))
                    yield return b;
        }

        public static AchievementsData Deserialize(byte[] buffer)
        {
            // A missing, empty or other-version buffer gives a fresh object whose constructor set
            // IsChanged, so the next Save rewrites the file.
            if (buffer == null || buffer.Length == 0)
                return new AchievementsData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("AchievementsData: incorrect data version");
                return new AchievementsData();
            }

            var data = new AchievementsData { IsChanged = false };
            var count = Helpers.DeserializeInt(buffer, ref offset);
            for (var i = 0; i < count; ++i)
                data._unlockedShips.Add(Helpers.DeserializeString(buffer, ref offset));
            return data;
        }
    }
}
