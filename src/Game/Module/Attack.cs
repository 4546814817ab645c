/*
 * Common module that multiplies the damage of every weapon and the damage multiplier of every
 * drone bay by 1 + Power, so a Power of 0.2 gives 1.2. Each entry is rebuilt with its barrels,
 * drone, position and color carried over unchanged.
 */
using System.Collections.Generic;
using Ships;

namespace Game.Module
{
    public class Attack : ModuleBase
    {
        internal const Rarity ModuleRarity = Rarity.Common;
        internal const bool ModuleAvailableForEnemies = true;
        internal const int ModuleFaction = 2;

        public override Rarity Rarity { get { return Rarity.Common; } }

        public override IEnumerable<WeaponData> UpdateWeapons(IEnumerable<WeaponData> weapons)
        {
            foreach (var item in weapons)
            {
                var weapon = item.Weapon;
                weapon.Damage *= 1 + Power;
                yield return new WeaponData(weapon, item.Barrels, item.Color);
            }
        }
        
        public override IEnumerable<DroneBayData> UpdateDroneBays(IEnumerable<DroneBayData> droneBays)
        {
            foreach (var item in droneBays)
            {
                var droneBay = item.DroneBay;
                droneBay.DamageMultiplier *= 1 + Power;
                yield return new DroneBayData(droneBay, item.Drone, item.Position, item.Color);
            }
        }
    }
}
