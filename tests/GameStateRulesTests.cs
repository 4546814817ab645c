/*
 * Pins down the rules that the game state relies on, through the shared Data.Player fleet or
 * through standalone objects: fleet power, where modules may go, what survives a reload, rank and
 * experience, module parsing and pricing, seeded rewards, energy recharge, saving only changed
 * parts, and the helpers. Tests that touch the fleet or storage call TestGame.Start first, so they
 * begin from a newly created game.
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
/// The rules the game state jobs rest on.
/// </summary>
public class GameStateRulesTests
{
    /// <summary>
    /// Read on each use, so it follows the fleet that TestGame.Start or TestGame.Reload put in
    /// place.
    /// </summary>
    static Fleet Fleet { get { return Data.Player.Fleet; } }

    [Fact]
    public void FleetPowerIsKnownRightAfterLoad()
    {
        TestGame.Start();
        // The three starting ships count 1 each; emptying a slot lowers the total at once, without
        // a frame.
        Assert.Equal(3, Fleet.Power);
        Fleet[0] = null;
        Assert.Equal(2, Fleet.Power);
    }

    [Fact]
    public void InstallModuleKeepsOneModuleOfATypeAndOneShipPerModule()
    {
        TestGame.Start();
        var ship = Fleet[0];
        var attack = new Attack { Level = 1 };
        var stronger = new Attack { Level = 2 };
        var defense = new Defense { Level = 1 };
        foreach (var module in new IModule[] { attack, stronger, defense })
            Fleet.Add(module);

        Fleet.InstallModule(ship, attack);
        // Installing at slot 3 pads slots 1 and 2 with null.
        Fleet.InstallModule(ship, defense, 3);
        Assert.Equal(new IModule[] { attack, null, null, defense }, ship.Modules);
        // A ship holds one module of each type, so the stronger Attack takes the first one's slot.
        Fleet.InstallModule(ship, stronger);
        Assert.Equal(new IModule[] { stronger, null, null, defense }, ship.Modules);

        // Defense already sits on a ship, so a second ship is refused.
        Assert.Throws<ArgumentException>(() => Fleet.InstallModule(Fleet[1], defense));
        Assert.Throws<ArgumentException>(() => Fleet.InstallModule(ship, new Reactor { Level = 1 }));
        // The Reactor was never added to the fleet, and the new Ship is not in it, so both calls
        // throw.
        Assert.Throws<ArgumentException>(() => Fleet.InstallModule(new Ship(ship.Data), attack));
        // The displaced Attack returns to the inactive stock with a count of 1.
        Assert.Equal(1, Fleet.InactiveModules[attack]);
        Assert.Throws<ArgumentException>(() => Fleet.Replace(new Reactor(), attack));

        // A ship may fill only one slot, while assigning a ship to its own slot keeps its modules.
        Assert.Throws<ArgumentException>(() => Fleet[1] = ship);
        Fleet[0] = Fleet[0];
        Assert.Equal(4, ship.Modules.Count);
        // Emptying the slot strips the ship's modules, and all three go back to the inactive
        // stock.
        Fleet[0] = null;
        Assert.Empty(ship.Modules);
        Assert.Equal(3, Fleet.InactiveModules.Values.Sum());
    }

    [Fact]
    public void ReloadDropsModulesBeyondTheRankAndSatellitesStayOnTheirShips()
    {
        TestGame.Start();
        // Ranks 0 and 1 give one module slot, so only the Attack installed first is expected back
        // after the reload.
        var ship = Fleet[1];
        foreach (var module in new IModule[] { new Attack { Level = 1 }, new Defense { Level = 1 } })
        {
            Fleet.Add(module);
            Fleet.InstallModule(ship, module);
        }
        var gun = new Satellite(Data.GetSatelliteData("Gun"));
        var sentry = new Satellite(Data.GetSatelliteData("Sentry"));
        Fleet.Add(gun);
        Fleet.Add(sentry);
        Fleet.InstallSatellite(ship, gun);
        Fleet.InstallSatellite(ship, sentry);
        // Gun stays the ship's only satellite; Sentry is not installed beside it.
        Assert.Same(gun, ship.SatelliteModules.Single());
        // Installing null records an empty satellite slot, which reloads as a null entry.
        Fleet.InstallSatellite(Fleet[2], null);

        TestGame.Reload();
        Assert.Equal("Attack-1", Fleet[1].Modules.Single().ConvertToStirng());
        // The dropped Defense stays in the fleet's module stock.
        Assert.Equal(2, Fleet.Modules.Count());
        Assert.Equal("Gun/1", Fleet[1].SatelliteModules.Single().ToString());
        Assert.Null(Fleet[2].SatelliteModules.Single());
        Assert.Equal("Sentry/1", Fleet.InactiveSatellites.Single().ToString());
    }

    [Fact]
    public void RankFollowsExperienceAndGivesModuleSlots()
    {
        // Setting Rank writes the matching experience, 900 for rank 3; 1599 still reads as rank 3,
        // and a huge value is capped at MaxRank.
        var ship = new Ship(Data.GetShipData("f1s1")) { Rank = 3 };
        Assert.Equal(900, ship.Experience);
        ship.Experience = 1599;
        Assert.Equal(3, ship.Rank);
        ship.Experience = 1e7f;
        Assert.Equal(Ship.MaxRank, ship.Rank);
        // Slots by rank: 0 and 1 give 1, 2 gives 2, 5 gives 3, and 8 and MaxRank give 5.
        Assert.Equal(new[] { 1, 1, 2, 3, 5, 5 }, new[] { 0, 1, 2, 5, 8, Ship.MaxRank }.Select(Ship.GetModulesCountByRank));
        Assert.Equal(new[] { Ships.SizeClass.S, Ships.SizeClass.M, Ships.SizeClass.L },
            new[] { "f1s2", "f1s3", "f1s4" }.Select(id => new Ship(Data.GetShipData(id)).Size));
    }

    [Fact]
    public void ModulesAreClassifiedNamedPricedAndRated()
    {
        Assert.Contains(typeof(Attack), ModuleClassification.CommonModules);
        Assert.Contains(typeof(EnergyShield), ModuleClassification.RareModules);
        Assert.DoesNotContain(typeof(SelfDestruct), ModuleClassification.RareEnemyModules);
        Assert.Contains(typeof(RepairSystem), ModuleClassification.RareEnemyModules);
        var faction2 = ModuleClassification.FactionCommonModules(2);
        Assert.Contains(typeof(Attack), faction2);
        Assert.Contains(typeof(FireRate), faction2);
        Assert.DoesNotContain(typeof(Defense), faction2);
        // Faction 9 lacks Attack, and -1 returns the full common list.
        Assert.DoesNotContain(typeof(Attack), ModuleClassification.FactionCommonModules(9));
        Assert.Equal(ModuleClassification.CommonModules, ModuleClassification.FactionCommonModules(-1));

        // The text form is type name, dash and level; a string without the dash, or with an
        // unknown type, throws ArgumentException.
        var module = "Defense-3".FromString();
        Assert.IsType<Defense>(module);
        Assert.Equal(3, module.Level);
        Assert.Equal("Reactor-7", typeof(Reactor).CreateInstance(7).ConvertToStirng());
        Assert.Throws<ArgumentException>(() => "Defense3".FromString());
        Assert.Throws<ArgumentException>(() => "Nothing-3".FromString());

        var data = Data.GetShipData("f1s1");
        // Worked for level 1 on f1s1: Attack costs 26 and scales power by 1.1, and Ram by 1.05.
        Assert.Equal(26, new Attack { Level = 1 }.Price);
        Assert.Equal(1.1f, new Attack { Level = 1 }.CalculatePowerMultiplier(data), 3);
        Assert.Equal(1.05f, new Ram { Level = 1 }.CalculatePowerMultiplier(data), 3);
        // Name is a display name that can differ from the type: Defense reads as Armor.
        Assert.Equal("Armor", module.Name);
    }

    [Fact]
    public void RewardsFollowLevelFactionAndSeed()
    {
        TestGame.Start();
        var rewards = Data.RewardGenerator;
        Assert.Equal("f6s1", rewards.GetRandomFactionShip(0, 6, 1).Id);
        // A new RewardGenerator gives the same ship for the same arguments, so the result depends
        // on the arguments, not on generator state.
        Assert.Equal(rewards.GetRandomFactionShip(5, 3, 8).Id, new RewardGenerator().GetRandomFactionShip(5, 3, 8).Id);
        Assert.True(Data.GetShipData(rewards.GetRandomFactionShip(2, 1, 3).Id).Ship.Level <= 4);

        // Expects two distinct types, all at level 3 and all from faction 3's common list.
        var modules = rewards.GetRandomCommonModules(6, 2, 3, 3).Cast<ModuleItem>().ToList();
        Assert.Equal(2, modules.Select(item => item.Id.Split('-')[0]).Distinct().Count());
        Assert.All(modules, item => Assert.Equal(3, item.ModuleLevel));
        Assert.All(modules, item => Assert.Contains(item.Id.Split('-')[0], ModuleClassification.FactionCommonModules(3).Select(type => type.Name)));

        var challenge = rewards.GetChallengeReward(3, 1, 5).ToList();
        // The challenge reward pays twice the default credits and adds exactly one module.
        Assert.Equal(2 * rewards.DefaultCredits(3), challenge.OfType<MoneyItem>().Single().Price);
        Assert.Single(challenge.OfType<ModuleItem>());
    }

    [Fact]
    public void EnergyRefilledAfterALongWaitIsTakenByTheNextConsumes()
    {
        TestGame.Start();
        // Energy 1 with recharge started three hours ago reads as 10; three consumes then leave 7,
        // so the refilled value is what they draw from.
        Store.Game.Energy = 1;
        Store.Game.EnergyRechargeStartTime = DateTime.UtcNow.AddHours(-3).Ticks;
        var energy = new Energy();
        Assert.Equal(10, energy.Value);
        for (var i = 0; i < 3; i++)
            Assert.True(energy.Consume());
        Assert.Equal(7, energy.Value);
    }

    [Fact]
    public void EnergyRechargesToTenPausesAndIsUnlimitedOnlyAfterRemoveAds()
    {
        TestGame.Start();
        Store.Game.Energy = 0;
        Store.Game.EnergyRechargeStartTime = DateTime.UtcNow.AddHours(-2).Ticks;
        Assert.Equal(10, new Energy().Value);

        Store.Game.Energy = 0;
        // The start is set just short of five minutes ago, so the next point falls due during the
        // 300 ms sleep; only the unpaused Energy gains it.
        Store.Game.EnergyRechargeStartTime = DateTime.UtcNow.AddMinutes(-5).AddMilliseconds(100).Ticks;
        var paused = new Energy { Paused = true };
        var running = new Energy();
        System.Threading.Thread.Sleep(300);
        Assert.Equal(0, paused.Value);
        Assert.Equal(1, running.Value);

        Store.Game.Energy = 0;
        Assert.False(new Energy().Consume());
        // At zero, Consume fails until RemoveAds is set; after that it succeeds, and the shop
        // stops offering energy.
        Store.Purchases.RemoveAds = true;
        Assert.True(new Energy().Consume());
        Assert.DoesNotContain(new Shop(3, 2, 1).Items, item => item.Product is EnergyItem);
    }

    [Fact]
    public void SaveWritesOnlyChangedParts()
    {
        var path = TestGame.Start();
        // The first frame writes Game.dat; after deletion, an unchanged frame writes nothing, and
        // changing CurrentStar makes the next frame write it again.
        TestGame.Frames(1);
        var game = Path.Combine(path, "Game.dat");
        Assert.True(File.Exists(game));
        File.Delete(game);
        TestGame.Frames(1);
        Assert.False(File.Exists(game));
        Store.Game.CurrentStar = 4;
        TestGame.Frames(1);
        Assert.True(File.Exists(game));
    }

    [Fact]
    public void HelpersPickDistinctElementsAndLocalize()
    {
        // The same seed gives the same picks in the same order; asking for 5 of 3 returns all 3.
        var picked = Enumerable.Range(0, 10).RandomElements(4, new Random(1)).ToList();
        Assert.Equal(4, picked.Distinct().Count());
        Assert.Equal(picked, Enumerable.Range(0, 10).RandomElements(4, new Random(1)));
        Assert.Equal(3, new[] { 1, 2, 3 }.RandomElements(5, new Random(1)).Count());
        Assert.Equal("5 energy", LocalizationManager.GetLocalizedString("$EnergyItem", "5"));
        // An unknown key comes back unchanged.
        Assert.Equal("$NoSuchKey", LocalizationManager.GetLocalizedString("$NoSuchKey"));
    }
}
