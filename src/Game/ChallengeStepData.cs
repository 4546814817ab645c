/*
 * Pairs the player-side and enemy-side ship prefabs that make up one challenge step.
 */
using Ships;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public struct ChallengeStepData
    {
        public ShipSpecificationWrapper[] Player;
        public ShipSpecificationWrapper[] Enemy;
    }

}
