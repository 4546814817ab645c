/*
 * Holds the game state saved in the Game file and reads it back. Each property setter marks the
 * object changed, even when the value is the same, and Serialize clears the mark;
 * Storage.Manager.Save writes the file only while the mark is set. Serialize writes seven ints,
 * then the recharge time as a long, then the defeated set, and Deserialize must read them in that
 * same order.
 */
using System.Collections.Generic;
using System.Linq;
using Serialization;

namespace Game.Storage
{
    /// <summary>
    /// The game's own state: seed, mode, energy, tutorial, the current and previous star and the
    /// stars whose guardian was defeated. A new game gets a random seed and 10 energy.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// The seed is picked once for a new game; Star adds it to the star id to seed its own
        /// Random, so each star keeps its level and faction across loads of one game.
        /// </summary>
        private int _seed = new System.Random().Next();
        private int _energy = 10;
        private long _energyRechargeStartTime;
        private bool _easyMode;
        private bool _tutorialCompleted;
        private int _currentStar;
        private int _previousStar;
        private HashSet<int> _defeatedGuardians = new HashSet<int>();

        public GameData()
        {
            IsChanged = true;
        }

        public bool IsChanged { get; private set; }
        public static int CurrentVersion { get { return 1; } }

        public int Seed { get { return _seed; } set { _seed = value; IsChanged = true; } }
        public int Energy { get { return _energy; } set { _energy = value; IsChanged = true; } }
        public long EnergyRechargeStartTime { get { return _energyRechargeStartTime; } set { _energyRechargeStartTime = value; IsChanged = true; } }
        public bool EasyMode { get { return _easyMode; } set { _easyMode = value; IsChanged = true; } }
        public bool TutorialCompleted { get { return _tutorialCompleted; } set { _tutorialCompleted = value; IsChanged = true; } }
        public int CurrentStar { get { return _currentStar; } set { _currentStar = value; IsChanged = true; } }
        public int PreviousStar { get { return _previousStar; } set { _previousStar = value; IsChanged = true; } }

        public bool IsGuardianDefeated(int star)
        {
            return _defeatedGuardians.Contains(star);
        }

        public void SetGuardianDefeated(int star)
        {
            // A star already in the set adds nothing and leaves IsChanged as it was.
            IsChanged |= _defeatedGuardians.Add(star);
        }

        public IEnumerable<byte> Serialize()
        {
            IsChanged = false;
            // The two bools go out as 1 or 0 ints. This is not an iterator, so IsChanged is reset
            // at the call itself, before the bytes are enumerated.
            return new[] { CurrentVersion, _seed, _energy, _easyMode ? 1 : 0, _tutorialCompleted ? 1 : 0, _currentStar, _previousStar }
                .SelectMany(Helpers.Serialize)
                .Concat(Helpers.Serialize(_energyRechargeStartTime))
                .Concat(Helpers.Serialize(_defeatedGuardians));
        }

        public static GameData Deserialize(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return new GameData();

            int offset = 0;
            if (Helpers.DeserializeInt(buffer, ref offset) != CurrentVersion)
            {
                Trace.Log("GameData: incorrect data version");
                return new GameData();
            }

            // Object initializer members run in written order, so each read advances offset
            // through the fields exactly as Serialize laid them out; IsChanged = false comes last
            // to undo the constructor's true.
            return new GameData
            {
                _seed = Helpers.DeserializeInt(buffer, ref offset),
                _energy = Helpers.DeserializeInt(buffer, ref offset),
                _easyMode = Helpers.DeserializeInt(buffer, ref offset) != 0,
                _tutorialCompleted = Helpers.DeserializeInt(buffer, ref offset) != 0,
                _currentStar = Helpers.DeserializeInt(buffer, ref offset),
                _previousStar = Helpers.DeserializeInt(buffer, ref offset),
                _energyRechargeStartTime = Helpers.DeserializeLong(buffer, ref offset),
                _defeatedGuardians = Helpers.DeserializeHashSet(buffer, ref offset),
                IsChanged = false
            };
        }
    }
}
