/*
 * Maps star ids to purchase strings and saves them as a version, a count and then key and value
 * pairs. IsChanged, set on construction and by SetPurchases and cleared once Serialize is
 * enumerated, tells Storage.Manager.Save whether to rewrite the file.
 */
using System.Collections.Generic;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// Each star's shop purchases, as Shop writes them ("id:count id:count").
    /// </summary>
    public class ShopData
    {
        private readonly Dictionary<int, string> _purchases = new Dictionary<int, string>();

        public ShopData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public string GetPurchases(int star)
        {
            string purchases;
            // A star with nothing recorded gives an empty string, not null.
            return _purchases.TryGetValue(star, out purchases) ? purchases : string.Empty;
        }

        public void SetPurchases(int star, string purchases)
        {
            _purchases[star] = purchases;
            // Marks the data changed even when the same string is set again.
            IsChanged = true;
        }

        public IEnumerable<byte> Serialize()
        {
            IsChanged = false;
            foreach (var b in Helpers.Serialize(CurrentVersion))
                yield return b;
            foreach (var b in Helpers.Serialize(_purchases.Count))
                yield return b;
            // Dictionary order is not fixed, but each key is written right before its value, so
            // the pairs survive in any order.
            foreach (var item in _purchases)
            {
                foreach (var b in Helpers.Serialize(item.Key))
                    yield return b;
                foreach (var b in Helpers.Serialize(item.Value))
                    yield return b;
            }
        }

        public static ShopData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return new ShopData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("ShopData: incorrect data version");
                return new ShopData();
            }

            var data = new ShopData { IsChanged = false };
            var count = Helpers.DeserializeInt(buffer, ref offset);
            for (var i = 0; i < count; ++i)
            {
                var star = Helpers.DeserializeInt(buffer, ref offset);
                // The indexer, unlike Add, lets a repeated star overwrite the earlier entry
                // instead of throwing.
                data._purchases[star] = Helpers.DeserializeString(buffer, ref offset);
            }
            return data;
        }
    }
}
