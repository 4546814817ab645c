using Ships;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Inspector-edited challenge: faction, level cap and an ordered list of battle steps.
	/// </summary>
	public class ChallengeData : MonoBehaviour
	{
		public int Faction;
		public int Level;
		public ChallengeStepData[] Steps = new ChallengeStepData[1];
	}
}
