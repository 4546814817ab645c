/*
 * Records which lab entries, by integer id, are completed, and serializes that set after a version
 * int. A missing or wrongly versioned buffer loads as an empty record.
 */
using System.Collections.Generic;

namespace Game.Storage
{
    public class LabData
    {
		private HashSet<int> _completed = new HashSet<int>();

        public LabData()
        {
			IsChanged = true;
        }

		public bool IsChanged { get; private set; }
	    public static int CurrentVersion { get { return 1; } }

		public bool IsCompleted(int id)
		{
			return _completed.Contains(id);
		}

		public void SetCompleted(int id)
		{
			// HashSet.Add returns false for an id already present, so repeating an id leaves the
			// changed flag as it was.
			IsChanged |= _completed.Add(id);
		}

        public IEnumerable<byte> Serialize()
        {
			IsChanged = false;
            foreach (var b in System.BitConverter.GetBytes(CurrentVersion))
                yield return b;
			
			foreach (var b in Serialization.Helpers.Serialize(_completed))
                yield return b;
        }

        public static LabData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
				return new LabData();

            int offset = 0;
            int version = Serialization.Helpers.DeserializeInt(buffer, ref offset);
            if (version != CurrentVersion)
            {
				Trace.Log("LabData: incorrect data version");
				return new LabData();
            }

			// The initializer replaces the set after the constructor has set IsChanged, so a
			// loaded instance starts out marked as changed.
			return new LabData
				{
					_completed = Serialization.Helpers.DeserializeHashSet(buffer, ref offset)
				};
        }
    }
}
