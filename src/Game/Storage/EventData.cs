using System.Collections.Generic;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// The stars whose event was completed.
    /// </summary>
    public class EventData
    {
        private HashSet<int> _completed = new HashSet<int>();

        public EventData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public bool IsCompleted(int star)
        {
            return _completed.Contains(star);
        }

        public void SetCompleted(int star)
        {
            IsChanged |= _completed.Add(star);
        }

        public IEnumerable<byte> Serialize()
        {
            IsChanged = false;
            foreach (var b in Helpers.Serialize(CurrentVersion))
                yield return b;
            foreach (var b in Helpers.Serialize(_completed))
                yield return b;
        }

        public static EventData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return new EventData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("EventData: incorrect data version");
                return new EventData();
            }

            return new EventData { _completed = Helpers.DeserializeHashSet(buffer, ref offset), IsChanged = false };
        }
    }
}
