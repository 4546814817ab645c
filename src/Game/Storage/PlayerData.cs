/*
 * Holds the player's saved fleet strings, money, research and satellites, marking itself changed
 * on every property set. Serialize writes the version, the four strings, money, research, then the
 * satellite pool and the slots; Deserialize reads the same order back. Slots refer to the pool by
 * index, so after a load a satellite in a slot is the same object as the one in Satellites.
 */
using System.Collections.Generic;
using System.Linq;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// The player's fleet in Fleet's string formats, money and research. Satellites are saved as
    /// "id/level" strings and each slot's satellites as indices into them (-1 for an empty one), so
    /// a load gives the same instances to the pool and to the slots.
    /// </summary>
    public class PlayerData
    {
        private string _ships = string.Empty;
        private string _activeShips = string.Empty;
        private string _modules = string.Empty;
        private string _activeModules = string.Empty;
        private int _money;
        private int _research;
        private List<Satellite> _satellites = new List<Satellite>();
        private List<List<Satellite>> _activeSatellites = new List<List<Satellite>>();

        public PlayerData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public string Ships { get { return _ships; } set { _ships = value; IsChanged = true; } }
        public string ActiveShips { get { return _activeShips; } set { _activeShips = value; IsChanged = true; } }
        public string Modules { get { return _modules; } set { _modules = value; IsChanged = true; } }
        public string ActiveModules { get { return _activeModules; } set { _activeModules = value; IsChanged = true; } }
        public int Money { get { return _money; } set { _money = value; IsChanged = true; } }
        public int Research { get { return _research; } set { _research = value; IsChanged = true; } }

        public IEnumerable<Satellite> Satellites
        {
            get { return _satellites; }
            // ToList copies the sequence into a new list, so later changes to the caller's
            // collection do not reach the saved pool.
            set { _satellites = value.ToList(); IsChanged = true; }
        }

        public IEnumerable<IEnumerable<Satellite>> ActiveSatellites
        {
            get { return _activeSatellites; }
            // Both the outer list and each slot's list are copied; the Satellite objects in them
            // are still shared with the caller.
            set { _activeSatellites = value.Select(item => item.ToList()).ToList(); IsChanged = true; }
        }

        public IEnumerable<byte> Serialize()
        {
            IsChanged = false;
            var result = new List<byte>(Helpers.Serialize(CurrentVersion));
            foreach (var item in new[] { _ships, _activeShips, _modules, _activeModules })
                result.AddRange(Helpers.Serialize(item));
            result.AddRange(Helpers.Serialize(_money));
            result.AddRange(Helpers.Serialize(_research));
            result.AddRange(Helpers.Serialize(_satellites.Count));
            foreach (var satellite in _satellites)
                result.AddRange(Helpers.Serialize(satellite.ToString()));
            result.AddRange(Helpers.Serialize(_activeSatellites.Count));
            foreach (var list in _activeSatellites)
            {
                result.AddRange(Helpers.Serialize(list.Count));
                foreach (var satellite in list)
                    result.AddRange(Helpers.Serialize(_satellites.IndexOf(satellite)));
            }
            return result;
        }

        public static PlayerData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return new PlayerData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("PlayerData: incorrect data version");
                return new PlayerData();
            }

            // The initializer reads the strings and numbers in written order, matching Serialize;
            // IsChanged = false undoes the constructor's true.
            var data = new PlayerData
            {
                _ships = Helpers.DeserializeString(buffer, ref offset),
                _activeShips = Helpers.DeserializeString(buffer, ref offset),
                _modules = Helpers.DeserializeString(buffer, ref offset),
                _activeModules = Helpers.DeserializeString(buffer, ref offset),
                _money = Helpers.DeserializeInt(buffer, ref offset),
                _research = Helpers.DeserializeInt(buffer, ref offset),
                IsChanged = false
            };

            var count = Helpers.DeserializeInt(buffer, ref offset);
            for (var i = 0; i < count; ++i)
                data._satellites.Add(Satellite.FromString(Helpers.DeserializeString(buffer, ref offset)));

            var slots = Helpers.DeserializeInt(buffer, ref offset);
            for (var i = 0; i < slots; ++i)
            {
                var list = new List<Satellite>();
                var size = Helpers.DeserializeInt(buffer, ref offset);
                for (var j = 0; j < size; ++j)
                {
                    var index = Helpers.DeserializeInt(buffer, ref offset);
                    // A negative index comes back as an empty slot, and any other takes the
                    // instance already loaded into the pool at that position; in the example above
                    // the slot gets pool item 1 and null.
                    list.Add(index >= 0 ? data._satellites[index] : null);
                }
                data._activeSatellites.Add(list);
            }

            return data;
        }
    }
}
