/*
 * Enumerates the multiplayer session states, from NotConnected to Battle.
 */
using Game.Multiplayer;
using Ships;

namespace Game.Multiplayer
{
    public enum GameState
    {
        NotConnected,
        PrepareCombatData,
        ShipSelection,
        ShipCreation,
        Battle
    }
}
