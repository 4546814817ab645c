/*
 * Tracks one star's challenge: a fixed sequence of preset battles whose definition is chosen once
 * per star and remembered in storage. The constructor resolves the definition and restores saved
 * progress. Callers read CombatData for the current step and call Passed after winning it, which
 * advances and saves the step. The random pick and the rewards both use a seed made from the star
 * id and the game seed, so they come out the same each time for that star.
 */
using System.Linq;
using UnityEngine;

namespace Game
{
	public class Challenge
	{
		private readonly int _faction;
		private readonly int _level;
		private readonly int _seed;

		public Challenge(int starId, int level, int factionId)
		{
			// Each star gets its own seed that stays fixed for one game, so FindChallenge and the
			// rewards always repeat for that star.
			_seed    = starId + Game.Storage.Manager.Game.Seed;
			_level   = level;
			_faction = factionId;

			string challenge;
			// With no stored entry, a challenge is picked and its name saved, or null if nothing
			// matched. A stored empty name means "no challenge" and leaves _data null, so the star
			// is not re-rolled later.
			if (!Storage.Manager.Challenges.TryGetChallenge(starId, out challenge))
			{
				_data = FindChallenge();
				Storage.Manager.Challenges.SetChallenge(starId, _data != null ? _data.name : null);
			}
			else if (!string.IsNullOrEmpty(challenge))
			{
				_data = Resources.Load<ChallengeData>("Prefabs/Challenge/" + challenge);
				if (_data == null)
					throw new System.InvalidOperationException("challenge not found: " + challenge);
			}

			if (_data != null)
			{
				// Progress is keyed by challenge name, not by star.
				CurrentStep = Storage.Manager.Challenges.GetStep(_data.name);
			}
		}

		public bool IsAvailable
		{
			get { return _data != null; }
		}

		public int TotalSteps
		{
			get { return _data != null ? _data.Steps.Length : 0; }
		}

		public int CurrentStep { get; private set; }

		public bool IsCompleted
		{
			// True when no challenge is set, because TotalSteps is then 0.
			get { return CurrentStep >= TotalSteps; }
		}

		public void Passed()
		{
			CurrentStep++;
			Storage.Manager.Challenges.SetStep(_data.name, CurrentStep);
		}

		public CombatData CombatData
		{
			get
			{
				if (CurrentStep >= TotalSteps)
					return null;

				// The step lists ship prefabs. Each ship is rebuilt from its data by name, and
				// Select is deferred, so the Ship objects are made when CombatData enumerates
				// them.
				var playerFleet = _data.Steps[CurrentStep].Player.Select(ship => new Ship(Data.GetShipData(ship.name)));
				var enemyFleet  = _data.Steps[CurrentStep].Enemy.Select(ship => new Ship(Data.GetShipData(ship.name)));
				var combatData  = new CombatData(playerFleet, enemyFleet);

				combatData.AllowShipSelection = false;
				combatData.NoDefaultRewards   = true;

				var rewards = Data.RewardGenerator.GetChallengeReward(_data.Level, CurrentStep, _seed);
				combatData.SpecialRewards = rewards;

				return combatData;
			}
		}

		private ChallengeData FindChallenge()
		{
			// A candidate must not be above the star's level, must match the faction exactly, and
			// must not be marked used.
			var possible = Resources.LoadAll<ChallengeData>("Prefabs/Challenge").Where(item => item.Level <= _level && _faction == item.Faction && !Storage.Manager.Challenges.IsUsed(item.name)).ToList();
			return possible.Count > 0 ? possible[new System.Random(_seed).Next(0, possible.Count)] : null;
		}

		private ChallengeData _data;
	}
}
