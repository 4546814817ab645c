/*
 * Runs each job of the game state through a game started by TestGame.Start: the new-game fleet and
 * its persistence across TestGame.Reload, easy mode, fleet edits and power, module effects on ship
 * setup, seeded fleet generation, the shop, energy, inventory items, satellites, and the byte
 * round trip of each storage part. Changes reach disk when frames advance through TestGame.Frames
 * or through a reload. Store exposes the stored parts, so energy and recharge time can be set
 * before building the objects that read them.
 */
using System;
using System.IO;
using System.Linq;
using Game;
using Game.Module;
using Xunit;
using Store = Game.Storage.Manager;
using Energy = Game.Energy;

/// <summary>
/// One test per job of the game state, each through a started game.
/// </summary>
public class GameStateTests
{
    /// <summary>
    /// Reads Data.Player on each use, so it returns the current game's fleet after a restart or
    /// reload.
    /// </summary>
    static Fleet Fleet { get { return Data.Player.Fleet; } }

    /// <summary>
    /// Ids of the ships in active slots, skipping empty slots.
    /// </summary>
    static string[] ActiveIds()
    {
        return Fleet.ActiveShips.Where(ship => ship != null).Select(ship => ship.Id).ToArray();
    }

    [Fact]
    public void NewGameGivesThreeShipsAndTenEnergyAndReloadKeepsTheFleet()
    {
        TestGame.Start();
        Assert.Equal(new[] { "f1s1", "f1s1", "f1s1" }, ActiveIds());
        Assert.Equal(10, Data.Player.Energy.Value);

        var ship = Fleet[0];
        // SaveShips runs after the experience change; the reload expects 1650 back, which reads as
        // rank 4.
        ship.Experience = 1650;
        Fleet.SaveShips();
        var attack = new Attack { Level = 3 };
        Fleet.Add(attack);
        Fleet.Add(new Defense { Level = 2 });
        // Slot index 1 leaves slot 0 null, and the reload has to keep it that way.
        Fleet.InstallModule(ship, attack, 1);
        var gun = new Satellite(Data.GetSatelliteData("Gun")) { Level = 2 };
        Fleet.Add(gun);
        Fleet.Add(new Satellite(Data.GetSatelliteData("Sentry")));
        Fleet.InstallSatellite(ship, gun);
        // Clearing slot 1 removes the ship from the active slots, but the fleet still lists 3
        // ships after the reload.
        Fleet[1] = null;

        TestGame.Reload();
        ship = Fleet[0];
        Assert.Null(Fleet[1]);
        Assert.Equal(1650, ship.Experience);
        Assert.Equal(4, ship.Rank);
        Assert.Equal(new[] { "f1s1", "f1s1" }, ActiveIds());
        Assert.Equal(3, Fleet.Ships.Count());
        Assert.Null(ship.Modules[0]);
        Assert.Equal("Attack-3", ship.Modules[1].ConvertToStirng());
        // The uninstalled Defense persists in the module stock beside the installed Attack.
        Assert.Equal(new[] { "Attack-3", "Defense-2" }, Fleet.Modules.Select(item => item.ConvertToStirng()).OrderBy(item => item));
        Assert.Equal("Gun/2", ship.SatelliteModules.Single().ToString());
        Assert.Contains(ship.SatelliteModules.Single(), Fleet.Satellites);
        // The unused Sentry comes back inactive at level 1.
        Assert.Equal("Sentry/1", Fleet.InactiveSatellites.Single().ToString());
    }

    [Fact]
    public void EasyModeNewGameAddsF1S2()
    {
        var path = TestGame.Start();
        // The frame saves the flag; deleting Player.dat then makes the next Start create a new
        // player while the game data with EasyMode stays.
        Store.Game.EasyMode = true;
        TestGame.Frames(1);
        File.Delete(Path.Combine(path, "Player.dat"));
        TestGame.Start(path);
        // Easy mode appends an f1s2 to the three starting ships.
        Assert.Equal(new[] { "f1s1", "f1s1", "f1s1", "f1s2" }, ActiveIds());
    }

    [Fact]
    public void FleetAddsInstallsReplacesRemovesAndRatesShips()
    {
        TestGame.Start();
        var ship = new Ship(Data.GetShipData("f1s2"));
        // A fourth ship takes the next free slot, index 3.
        Fleet.Add(ship);
        Assert.Same(ship, Fleet[3]);
        var attack = new Attack { Level = 1 };
        Fleet.Add(attack);
        Fleet.InstallModule(ship, attack);
        // Once installed, the Attack no longer counts as inactive.
        Assert.Equal(0, Fleet.InactiveModules[attack]);
        var gun = new Satellite(Data.GetSatelliteData("Gun"));
        Fleet.Add(gun);
        Fleet.InstallSatellite(ship, gun);
        Assert.Empty(Fleet.InactiveSatellites);

        var defense = new Defense { Level = 1 };
        // Replace swaps the module on the ship and drops the old one from the fleet's stock.
        Fleet.Replace(attack, defense);
        Assert.Same(defense, ship.Modules.Single());
        Assert.DoesNotContain(attack, Fleet.Modules);

        TestGame.Frames(1);
        Assert.Equal(FleetGenerator.CalculatePower(Fleet.ActiveShips), Fleet.Power);
        // Worked: 3 * 1 + Round(3 * 1.1 + 2) = 3 + Round(5.3) = 3 + 5 = 8, matching a fresh
        // calculation over the active ships after a frame.
        Assert.Equal(3 * 1 + Round(3 * 1.1f + 2), Fleet.Power);

        // Removing the ship empties its slot and the fleet list, and power drops back to 3 after
        // the next frame.
        Fleet.Remove(ship);
        Assert.Null(Fleet[3]);
        Assert.DoesNotContain(ship, Fleet.Ships);
        TestGame.Frames(1);
        Assert.Equal(3, Fleet.Power);
    }

    static int Round(float value)
    {
        return UnityEngine.Mathf.RoundToInt(value);
    }

    [Fact]
    public void ModulesChangeTheShipSetupInSlotOrder()
    {
        TestGame.Start();
        var data = Data.GetShipData("f2r1");
        var ship = new Ship(data);
        // Slots apply in order and the null slot is skipped: Defense adds 10% hit points, rounded;
        // Attack raises weapon damage and the drone bay multiplier by 1.1; EnergyShield and Ram
        // append their devices, in that order, after the ship data's own.
        ship.Modules.Add(new Defense { Level = 1 });
        ship.Modules.Add(null);
        ship.Modules.Add(new Attack { Level = 1 });
        ship.Modules.Add(new EnergyShield { Level = 1 });
        ship.Modules.Add(new Ram { Level = 1 });
        // The satellite is appended after the ship data's satellites.
        ship.SatelliteModules.Add(new Satellite(Data.GetSatelliteData("Gun")));

        Assert.Equal(data.Ship.HitPoints + Round(data.Ship.HitPoints * 0.1f), ship.Specification.HitPoints);
        Assert.Equal(data.Weapons.First().Weapon.Damage * 1.1f, ship.Weapons.First().Weapon.Damage, 3);
        Assert.Equal(1.1f, ship.DroneBays.Single().DroneBay.DamageMultiplier, 3);
        Assert.Equal(new[] { "EnergyShieldDevice", "RamDevice" }, ship.Devices.Skip(data.Devices.Count()).Select(item => item.Device.DeviceType));
        Assert.Equal("Gun", ship.Satellites.Last().Id);
        Assert.Equal(data.Satellites.Count() + 1, ship.Satellites.Count());
    }

    [Fact]
    public void FleetGeneratorGivesEqualFleetsForEqualSeeds()
    {
        TestGame.Start();
        // Describes each ship by id, rank and modules, so equal strings mean fleets equal down to
        // module levels.
        Func<System.Collections.Generic.IEnumerable<Ship>, string> describe = fleet =>
            string.Join(" ", fleet.Select(ship => ship.Id + "/" + ship.Rank + "/" + string.Join(",", ship.Modules.Select(item => item.ConvertToStirng()))));

        // A new FleetGenerator gives the same fleet for the same arguments; this call yields 4
        // ships, all of faction 2.
        var fleet = Data.FleetGenerator.GenerateFleet(9, 2, 7).ToList();
        Assert.Equal(4, fleet.Count);
        Assert.All(fleet, ship => Assert.Equal(2, ship.Data.Ship.Faction));
        Assert.Equal(describe(fleet), describe(new FleetGenerator().GenerateFleet(9, 2, 7)));

        var survival = Data.FleetGenerator.GenerateSurvivalFleet(5, 3, 1).ToList();
        // The survival fleet has 100 ships; only the first 3 are checked for faction 3.
        Assert.Equal(100, survival.Count);
        Assert.All(survival.Take(3), ship => Assert.Equal(3, ship.Data.Ship.Faction));
        Assert.Equal(describe(survival), describe(Data.FleetGenerator.GenerateSurvivalFleet(5, 3, 1)));

        var random = Data.FleetGenerator.GetRandomShip(40, 11);
        Assert.Equal(describe(new[] { random }), describe(new[] { Data.FleetGenerator.GetRandomShip(40, 11) }));
        // A random ship for these arguments rates between 20 and 80 power.
        Assert.InRange(FleetGenerator.CalculatePower(random), 20, 80);
    }

    [Fact]
    public void ShopSellsForCreditsAndResearchAndKeepsPurchasesPerStar()
    {
        TestGame.Start();
        var first = new Shop(0, 0, 1).Items.ToList();
        // The first shop offers level 1 Attack and Defense plus energy5.
        Assert.Equal(new[] { "Attack-1", "Defense-1", "energy5" }, first.Select(item => item.Product.Id));

        var items = new Shop(4, 2, 1).Items.ToList();
        Assert.IsType<ShipItem>(items[0].Product);
        Assert.InRange(items.Count(item => item.Product is ModuleItem), 1, 2);
        var energy = items.Last();
        Assert.Equal("energy5", energy.Product.Id);

        var module = items[1];
        // Buying without enough money throws; with the price plus 5 it leaves exactly 5, and a
        // second Buy of the sold-out item throws.
        Assert.Throws<InvalidOperationException>(() => module.Buy());
        Data.Player.Money = module.Product.Price + 5;
        module.Buy();
        Assert.Equal(5, Data.Player.Money);
        Assert.True(module.Product.IsInInventory);
        Assert.Throws<InvalidOperationException>(() => module.Buy());

        Data.Player.Research = 40;
        // Energy goes from 10 to 9, then energy5 bought with 40 research brings it to 14, past the
        // recharge cap of 10.
        Data.Player.Energy.Consume();
        energy.Buy();
        Assert.Equal(40 - 40, Data.Player.Research);
        Assert.Equal(14, Data.Player.Energy.Value);

        TestGame.Reload();
        var again = new Shop(4, 2, 1).Items.ToList();
        // After the reload the same shop lists the same products; the bought module shows 0 left
        // and 1 purchased, and the ship still shows 1.
        Assert.Equal(items.Select(item => item.Product.Id), again.Select(item => item.Product.Id));
        Assert.Equal(0, again[1].Count);
        Assert.Equal(1, again[1].PurchasedCount);
        Assert.Equal(1, again[0].Count);
        // A shop whose first argument is 5 keeps its own counts, untouched by the purchase above.
        Assert.Equal(1, new Shop(5, 2, 1).Items.First().Count);
    }

    [Fact]
    public void EnergyIsConsumedRestoredAndRecharged()
    {
        TestGame.Start();
        var energy = Data.Player.Energy;
        for (var i = 0; i < 10; ++i)
            Assert.True(energy.Consume());
        Assert.False(energy.Consume());
        Assert.Equal(0, energy.Value);
        // TimeLeft reads minutes and seconds until the next point, between four and five minutes
        // right after emptying, and is empty after Restore.
        Assert.Matches("^0[45]:[0-5][0-9]$", energy.TimeLeft);
        energy.Restore(2);
        Assert.Equal(2, energy.Value);
        Assert.Equal(string.Empty, energy.TimeLeft);

        var start = DateTime.UtcNow.AddMinutes(-12).Ticks;
        Store.Game.Energy = 0;
        Store.Game.EnergyRechargeStartTime = start;
        // Worked: twelve minutes from 0 give 2 points, and the start moves forward by exactly 10
        // minutes, keeping the 2 leftover minutes toward the next point, which fits one point per
        // five minutes.
        Assert.Equal(2, new Energy().Value);
        Assert.Equal(start + TimeSpan.FromMinutes(10).Ticks, Store.Game.EnergyRechargeStartTime);

        TestGame.Reload();
        Assert.Equal(2, Data.Player.Energy.Value);
    }

    [Fact]
    public void ItemsGoIntoAndOutOfTheInventory()
    {
        TestGame.Start();
        var products = new[]
        {
            new ProductData { ProductType = ProductData.Type.Money, Id = "250" }.CreateProduct(),
            new ProductData { ProductType = ProductData.Type.Ship, Id = "f2s1" }.CreateProduct(),
            new ProductData { ProductType = ProductData.Type.Module, Id = "Velocity-4" }.CreateProduct(),
            new ResearchPointsItem(30),
        };
        // Money and research products get ids with a credits or research suffix, while ship and
        // module ids pass through unchanged.
        Assert.Equal(new[] { "250_credits", "f2s1", "Velocity-4", "30_research" }, products.Select(item => item.Id));
        Assert.Equal(250, products[0].Price);

        foreach (var product in products)
        {
            Assert.False(product.IsInInventory);
            product.AddToInventory();
            Assert.True(product.IsInInventory);
        }
        Assert.Equal(250, Data.Player.Money);
        Assert.Equal(30, Data.Player.Research);
        // The ship product lands in the first free slot, index 3.
        Assert.Same(Fleet.Ships.Single(ship => ship.Id == "f2s1"), Fleet[3]);

        foreach (var product in products)
        {
            product.RemoveFromInventory();
            Assert.False(product.IsInInventory);
        }
        // Removing each product undoes it: money back to 0, module stock empty, slot 3 cleared.
        Assert.Equal(0, Data.Player.Money);
        Assert.Empty(Fleet.Modules);
        Assert.Null(Fleet[3]);

        var energy = new EnergyItem(30);
        energy.AddToInventory();
        // An energy item applies to the energy value at once and is not held in the inventory.
        Assert.Equal(15, Data.Player.Energy.Value);
        Assert.False(energy.IsInInventory);
    }

    [Fact]
    public void SatellitesScaleWithLevel()
    {
        TestGame.Start();
        var data = Data.GetSatelliteData("Sentry");
        var sentry = new Satellite(data) { Level = 3 };
        Assert.Equal(900, sentry.Price);
        // Level 3 Sentry: price 900, and threat 5 * 102 / 100 = 510 / 100 = 5 under integer
        // division.
        Assert.Equal(5 * 102 / 100, sentry.ThreatLevel);
        Assert.Equal(1, sentry.LevelRequirement);
        Assert.Equal(data.Weapon.Damage * 1.02f, sentry.Data.Weapon.Damage, 3);
        // Damage is scaled by 1.02 on the satellite's own data, while the shared Sentry data keeps
        // its damage.
        Assert.Equal(data.Weapon.Damage, Data.GetSatelliteData("Sentry").Weapon.Damage);
        // A very high level caps the requirement at MaxRank.
        Assert.Equal(Game.Ship.MaxRank, new Satellite(data) { Level = 60 }.LevelRequirement);

        // ToString gives Name/Level, and FromString parses it back with the same price.
        var copy = Satellite.FromString(sentry.ToString());
        Assert.Equal("Sentry/3", copy.ToString());
        Assert.Equal(sentry.Price, copy.Price);

        var medium = new Ship(Data.GetShipData("f1s3"));
        // A medium ship refuses Sentry at its default rank but allows it at rank 1; a small ship
        // refuses it, Gun fits a starting ship, and a null ship is refused.
        Assert.False(sentry.IsAllowed(medium));
        medium.Rank = 1;
        Assert.True(sentry.IsAllowed(medium));
        Assert.False(sentry.IsAllowed(new Ship(Data.GetShipData("f1s2")) { Rank = 1 }));
        Assert.True(new Satellite(Data.GetSatelliteData("Gun")).IsAllowed(Fleet[0]));
        Assert.False(sentry.IsAllowed(null));
    }

    [Fact]
    public void StoragePartsSurviveSerializationAndFallBackToFreshData()
    {
        TestGame.Start();
        var challenges = new Game.Storage.ChallengeData();
        challenges.SetChallenge(1, "Duel");
        challenges.SetStep("Duel", 2);
        challenges.SetChallenge(5, null);
        var loaded = Game.Storage.ChallengeData.Deserialize(challenges.Serialize().ToArray());
        string name;
        Assert.True(loaded.TryGetChallenge(1, out name));
        Assert.Equal("Duel", name);
        Assert.Equal(2, loaded.GetStep("Duel"));
        // A challenge set to null still counts as present, while a key that was never set does
        // not.
        Assert.True(loaded.TryGetChallenge(5, out name));
        Assert.False(loaded.TryGetChallenge(6, out name));

        var lab = new Game.Storage.LabData();
        lab.SetCompleted(4);
        Assert.True(Game.Storage.LabData.Deserialize(lab.Serialize().ToArray()).IsCompleted(4));

        var game = Store.Game;
        game.CurrentStar = 7;
        game.PreviousStar = 3;
        game.SetGuardianDefeated(7);
        game.TutorialCompleted = true;
        game.EnergyRechargeStartTime = 1234567890123;
        Store.Events.SetCompleted(9);
        Store.Shop.SetPurchases(2, "energy5:1");
        Store.Purchases.RemoveAds = true;
        Store.Achievements.UnlockShip("f1s1");
        Data.Player.Money = 77;
        var bytes = new[] { game.Serialize(), Store.Player.Serialize(), Store.Events.Serialize(), Store.Shop.Serialize(), Store.Purchases.Serialize(), Store.Achievements.Serialize() }
            .Select(item => item.ToArray()).ToArray();
        // Serialize clears IsChanged.
        Assert.False(game.IsChanged);
        // Each part has to reserialize to the exact bytes it was read from.
        Assert.Equal(bytes[0], Game.Storage.GameData.Deserialize(bytes[0]).Serialize());
        Assert.Equal(bytes[1], Game.Storage.PlayerData.Deserialize(bytes[1]).Serialize());
        // The events part deserializes as LabData.
        Assert.Equal(bytes[2], Game.Storage.LabData.Deserialize(bytes[2]).Serialize());
        Assert.Equal(bytes[3], Game.Storage.ShopData.Deserialize(bytes[3]).Serialize());
        Assert.Equal(bytes[4], Game.Storage.PurchasesData.Deserialize(bytes[4]).Serialize());
        Assert.Equal(bytes[5], Game.Storage.AchievementsData.Deserialize(bytes[5]).Serialize());

        var wrongVersion = bytes[0].ToArray();
        // A changed first byte makes GameData fall back to defaults: star 0, energy 10, no
        // guardian defeated.
        wrongVersion[0] = 99;
        var fresh = Game.Storage.GameData.Deserialize(wrongVersion);
        Assert.Equal(0, fresh.CurrentStar);
        Assert.Equal(10, fresh.Energy);
        Assert.False(fresh.IsGuardianDefeated(7));
        // Null or empty input also yields defaults rather than throwing.
        Assert.Equal(string.Empty, Game.Storage.ShopData.Deserialize(null).GetPurchases(2));
        Assert.False(Game.Storage.PurchasesData.Deserialize(new byte[0]).RemoveAds);
        Assert.Equal(string.Empty, Game.Storage.PlayerData.Deserialize(null).Ships);
    }
}
