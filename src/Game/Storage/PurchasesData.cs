/*
 * Stores whether ads are removed as a version followed by a 1 or 0 int, and reads the same two
 * values back. A missing, empty or other-version file yields a new object marked changed, so the
 * next Save writes it out.
 */
using System.Collections.Generic;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// What the player has paid for in the store. RemoveAds also makes energy unlimited.
    /// </summary>
    public class PurchasesData
    {
        private bool _removeAds;

        public PurchasesData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public bool RemoveAds { get { return _removeAds; } set { _removeAds = value; IsChanged = true; } }

        public IEnumerable<byte> Serialize()
        {
            // Serialize is an iterator, so this reset runs only once the returned bytes are
            // enumerated, not when Serialize is called.
            IsChanged = false;
            foreach (var b in Helpers.Serialize(CurrentVersion))
                yield return b;
            foreach (var b in Helpers.Serialize(_removeAds ? 1 : 0))
                yield return b;
        }

        public static PurchasesData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return new PurchasesData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("PurchasesData: incorrect data version");
                return new PurchasesData();
            }

            return new PurchasesData { _removeAds = Helpers.DeserializeInt(buffer, ref offset) != 0, IsChanged = false };
        }
    }
}
