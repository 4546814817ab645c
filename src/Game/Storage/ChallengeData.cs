/*
 * Tracks which challenge is assigned to each star, how far each challenge has progressed, and
 * which stars are recorded as having none, and converts that to a versioned byte stream and back.
 * SetChallenge and SetStep mark the data as changed, and Serialize clears the mark. The stored
 * hash is the sum of the name hashes of the challenge assets found at construction. When a save's
 * hash differs from the current one, its set of empty stars is dropped, while the star assignments
 * and steps are kept.
 */
using System.Collections.Generic;
using Game.Storage;
using UnityEngine;

namespace Game.Storage
{
    public class ChallengeData
    {
        /// <summary>
        /// Step per challenge name. Having an entry means the challenge was assigned to a star, and
        /// IsUsed relies on that.
        /// </summary>
        private readonly Dictionary<string, int> _challengeStep = new Dictionary<string, int>();
        private readonly Dictionary<int, string> _challengesByStar = new Dictionary<int, string>();

        /// <summary>
        /// Stars explicitly recorded as having no challenge, which is different from stars that
        /// were never set.
        /// </summary>
        private HashSet<int> _emptyChallenges = new HashSet<int>();

        private int _hashCode;

        public ChallengeData()
        {
            IsChanged = true;
            
            foreach (var challenge in Resources.LoadAll<Game.ChallengeData>("Prefabs/Challenge/"))
            {
                _hashCode += challenge.name.GetHashCode();
            }
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        /// <summary>
        /// Returns true with a name when the star is assigned, true with null when it is recorded
        /// empty, and false when it has never been set.
        /// </summary>
        public bool TryGetChallenge(int star, out string challenge)
        {
            if (_challengesByStar.TryGetValue(star, out challenge))
                return true;

            challenge = null;
            return _emptyChallenges.Contains(star);
        }

        public void SetChallenge(int star, string challenge)
        {
            IsChanged = true;

            if (string.IsNullOrEmpty(challenge))
                _emptyChallenges.Add(star);
            else
            {
                // Dictionary.Add throws if the star already has a challenge, so a star can be
                // assigned only once. Assigning a challenge resets its step to 0.
                _challengesByStar.Add(star, challenge);
                _challengeStep[challenge] = 0;
            }
        }

        public int GetStep(string challenge)
        {
            int step;
            return _challengeStep.TryGetValue(challenge, out step) ? step : 0;
        }

        public void SetStep(string challenge, int step)
        {
            // A step can be set only for a challenge already assigned through SetChallenge or
            // loaded by Deserialize.
            if (!_challengeStep.ContainsKey(challenge))
                throw new System.InvalidOperationException();

            IsChanged = true;
            _challengeStep[challenge] = step;
        }

        public bool IsUsed(string challenge)
        {
            return _challengeStep.ContainsKey(challenge);
        }

        /// <summary>
        /// Byte layout: version int, hash int, star count int, then for each star its int key, the
        /// serialized name and the step int, and finally the empty-star set. Because this is an
        /// iterator, the flag clears only once enumeration begins.
        /// </summary>
        public IEnumerable<byte> Serialize()
        {
            IsChanged = false;
            foreach (var b in System.BitConverter.GetBytes(CurrentVersion))
                yield return b;
            
            foreach (var b in System.BitConverter.GetBytes(_hashCode))
                yield return b;

            foreach (var b in System.BitConverter.GetBytes(_challengesByStar.Count))
                yield return b;

            foreach (var star in _challengesByStar)
            {
                foreach (var b in System.BitConverter.GetBytes(star.Key))
                    yield return b;

                foreach (var b in Serialization.Helpers.Serialize(star.Value))
                    yield return b;

                foreach (var b in System.BitConverter.GetBytes(GetStep(star.Value)))
                    yield return b;
            }

            foreach (var b in Serialization.Helpers.Serialize(_emptyChallenges))
                yield return b;
        }

        public static ChallengeData Deserialize(byte[] buffer)
        {
            // A null, empty or wrongly versioned buffer yields a fresh instance instead of an
            // error.
            if (buffer == null || buffer.Length == 0)
                return new ChallengeData();

            int offset = 0;
            int version = Serialization.Helpers.DeserializeInt(buffer, ref offset);
            if (version != CurrentVersion)
            {
                Trace.Log("ChallengeData: incorrect data version");
                return new ChallengeData();
            }

            // The constructor sets IsChanged, so a freshly loaded instance still reports itself as
            // changed.
            var data = new ChallengeData();

            var hashCodeSave = Serialization.Helpers.DeserializeInt(buffer, ref offset);
            // The saved empty-star set is used only when the hash matches the current one; it
            // is read either way so the offset stays aligned.
            bool freshEmptyChallengeList = data._hashCode != hashCodeSave;

            var challengeCount = Serialization.Helpers.DeserializeInt(buffer, ref offset);

            for (int i = 0; i < challengeCount; ++i)
            {
                var star = Serialization.Helpers.DeserializeInt(buffer, ref offset);
                var challenge =Serialization.Helpers.DeserializeString(buffer, ref offset);
                var step = Serialization.Helpers.DeserializeInt(buffer, ref offset);

                data._challengesByStar.Add(star, challenge);
                data._challengeStep[challenge] = step;
            }

            var hashSet = Serialization.Helpers.DeserializeHashSet(buffer, ref offset);

            if (!freshEmptyChallengeList)
                data._emptyChallenges = hashSet;

            return data;
        }
    }
}
