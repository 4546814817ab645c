/*
 * Module given to boss ships that scales every effect by the factor 1 + Level/10. It applies that
 * factor to the power multiplier, hit points, weapon damage, and drone bay damage and hit points,
 * and appends a device of type "DebufImmunityDevice". It has no name, description, price or icon.
 */
using System.Collections.Generic;
using Ships;
using UnityEngine;

namespace Game.Module.Internal
{
    public class BossModule : IModule
    {
        internal const Rarity ModuleRarity = Rarity.Common;
        internal const bool ModuleAvailableForEnemies = false;
        internal const int ModuleFaction = -1;
        
        public string Name { get { return string.Empty; } }
        
        public string Description { get { return string.Empty; } }
        
        public int Level { get; set; }
        
        public int Price { get { return 0; } }
        
        public Sprite Icon { get { return null; } }

        public Rarity Rarity { get { return Rarity.Common; } }
        
        public float CalculatePowerMultiplier(ShipData ship)
        {
            return 1 + Level*0.1f;
        }
        
        public void UpdateShip(ref ShipSpecification ship)
        {
            // A level of 20 on 1000 hit points adds round(1000 * 20 * 0.1) = 2000, for 3000 in
            // total.
            ship.HitPoints += Mathf.RoundToInt(ship.HitPoints * Level*0.1f);
        }

        public IEnumerable<WeaponData> UpdateWeapons(IEnumerable<WeaponData> weapons)
        {
            foreach (var item in weapons)
            {
                var weapon = item.Weapon;
                weapon.Damage *= Level * 0.1f + 1;
                yield return new WeaponData(weapon, item.Barrels, item.Color);
            }
        }
        
        public IEnumerable<DeviceData> UpdateDevices(IEnumerable<DeviceData> devices)
        {
            // Existing devices pass through unchanged, and the extra device comes last with count
            // 1, zero offset and white color.
            foreach (var device in devices)
            {
                yield return device;
            }

            yield return
                new DeviceData(
                    new DeviceSpecification
                    {
                        DeviceType = "DebufImmunityDevice"
                    },
                    1, Vector2.zero, Color.white);
        }

        public IEnumerable<DroneBayData> UpdateDroneBays(IEnumerable<DroneBayData> droneBays)
        {
            foreach (var item in droneBays)
            {
                var droneBay = item.DroneBay;
                droneBay.DamageMultiplier *= Level * 0.1f + 1;
				droneBay.HitPointsMultiplier *= Level * 0.1f + 1;
                yield return new DroneBayData(droneBay, item.Drone, item.Position, item.Color);
            }
        }
    }
}
