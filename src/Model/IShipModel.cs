using System.Collections.Generic;

namespace Model
{
    public interface IShipModel : IWeaponPlatform, ICombatUnit
    {
        IResourcePoints HitPoints { get; }
        IShipController Controller { get; }
        /// <summary>Weapons, devices, drone bays and satellites; a system's id is its index here.</summary>
        IList<ISubSystem> Systems { get; }
        IEnumerable<IWeapon> Weapons { get; }
        IEnumerable<IDevice> Devices { get; }
        /// <summary>Puts the behaviour on top of the ship's behaviours when the top one allows it.</summary>
        bool AddBehaviour(ShipBehaviourBase behaviour);
    }
}
