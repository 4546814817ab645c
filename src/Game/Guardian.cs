/*
 * A star's boss fleet, generated once from the star's level, faction and id and then cached.
 * CombatData pits the player's non-null active ships against it, and Remove records the defeat in
 * storage.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /// <summary>
    /// The boss fleet that guards a star until it is defeated.
    /// </summary>
    public class Guardian
    {
        private readonly Star _star;
        private List<Ship> _fleet;

        public Guardian(Star star)
        {
            _star = star;
        }

        public IEnumerable<Ship> Fleet
        {
            get
            {
                // The defeat is checked on every read, so Fleet and Power turn empty right after
                // Remove, despite the cache.
                if (Storage.Manager.Game.IsGuardianDefeated(_star.Id))
                    return Enumerable.Empty<Ship>();
                return _fleet ?? (_fleet = Data.FleetGenerator.GenerateBossFleet(_star.Level, _star.Faction, _star.Id).ToList());
            }
        }

        public int Power
        {
            get { return FleetGenerator.CalculatePower(Fleet); }
        }

        public CombatData CombatData
        {
            get { return new CombatData(Data.Player.Fleet.ActiveShips.Where(ship => ship != null), Fleet); }
        }

        public void Remove()
        {
            Storage.Manager.Game.SetGuardianDefeated(_star.Id);
        }
    }
}
