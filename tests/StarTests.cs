/*
 * Exercises star content on a galaxy generated from a fixed seed: challenges, merchant, collector
 * and colony events, guardians, boss fleets and movement on the galaxy map. Tests find a star id
 * by predicate, then either move there or build a Star directly. Battles run through Fight, and
 * TestGame.Reload checks that each outcome is saved and read back by a new Game.Manager.
 */
using System;
using System.Linq;
using Game;
using Game.Module.Internal;
using UnityEngine;
using Xunit;

public class StarTests
{
    /// <summary>A new game with a fixed seed, so that the stars sought below exist.</summary>
    static void StartGame()
    {
        TestGame.Start();
        // Reload saves and starts a new Game.Manager on the same folder, so the star searches
        // below see the galaxy of seed 5.
        Game.Storage.Manager.Game.Seed = 5;
        TestGame.Reload();
    }

    static int Find(Func<Star, bool> match)
    {
        // Scans ids 0 to 499 in order and returns the first match; First throws if none matches,
        // failing the test.
        return Enumerable.Range(0, 500).First(id => match(new Star(id)));
    }

    static int FindEvent(string description)
    {
        // Description is compared with the localized text of the key, not the key itself.
        return Find(star => star.Event.Description == LocalizationManager.GetLocalizedString(description));
    }

    /// <summary>Runs the battle that start begins, destroying the enemy's (win) or the player's ships.</summary>
    static void Fight(Action start, bool win)
    {
        start();
        // At most 100 frames, so a battle that never ends fails the assert below instead of
        // hanging; each frame drains the losing side's current ship by its full hit points.
        for (var i = 0; i < 100 && Combat.Manager.Instance != null; i++)
        {
            var ship = win ? Combat.Manager.Instance.Scene.EnemyShip : Combat.Manager.Instance.Scene.PlayerShip;
            if (ship != null)
                ship.HitPoints.Get(ship.HitPoints.Value);
            TestGame.Frames(1);
        }
        Assert.True(Combat.Manager.Instance == null);
    }

    static int BossLevel(Ship ship)
    {
        // Single throws unless the ship carries exactly one BossModule.
        return ship.Modules.OfType<BossModule>().Single().Level;
    }

    [Fact]
    public void ChallengeStepIsPassedByAWonBattleAndSaved()
    {
        StartGame();
        GalaxyMap.Instance.MoveTo(Find(star => star.Faction == 1 && star.Level < 8));
        // This star's challenge has three steps; the first is fought with two f1s1 ships against
        // one f2s1, with no default rewards and no ship choice.
        var challenge = Data.CurrentStar.Challenge;
        var data = challenge.CombatData;
        Assert.Equal(3, challenge.TotalSteps);
        Assert.Equal(new[] { "f1s1", "f1s1" }, data.FirstFleet.Ships.Select(ship => ship.Id));
        Assert.Equal(new[] { "f2s1" }, data.SecondFleet.Ships.Select(ship => ship.Id));
        Assert.True(data.NoDefaultRewards && !data.AllowShipSelection);
        var money = Data.Player.Money;

        // Passed runs from the battle's completion callback.
        Fight(() => Manager.Instance.StartBattle(data, () => Data.CurrentStar.Challenge.Passed()), true);

        Assert.Equal(1, challenge.CurrentStep);
        // The win pays exactly the price of the step's single money reward.
        Assert.Equal(money + data.SpecialRewards.OfType<MoneyItem>().Single().Price, Data.Player.Money);
        TestGame.Reload();
        Assert.Equal(1, Data.CurrentStar.Challenge.CurrentStep);
        // After a reload the next step is read back with a different first fleet, f1s1 and f1s2.
        Assert.Equal(new[] { "f1s1", "f1s2" }, Data.CurrentStar.Challenge.CombatData.FirstFleet.Ships.Select(ship => ship.Id));
    }

    [Fact]
    public void ChallengeIsPickedOnceByFactionAndLevelAndNotUsedTwice()
    {
        StartGame();
        var first = new Star(Find(star => star.Faction == 2));
        // Repeated reads return the same Challenge instance, so state set through one read is seen
        // by the next.
        Assert.Same(first.Challenge, first.Challenge);
        Assert.Equal(2, first.Challenge.TotalSteps);
        var second = new Star(Find(star => star.Faction == 2 && star.Id != first.Id));
        var low = new Star(Find(star => star.Faction == 4 && star.Level < 3));
        // A second faction-2 star gets no available challenge, and a faction-4 star below level 3
        // counts as completed with no battle.
        Assert.False(second.Challenge.IsAvailable);
        Assert.False(low.Challenge.IsAvailable);
        Assert.True(low.Challenge.IsCompleted);
        Assert.Null(low.Challenge.CombatData);

        first.Challenge.Passed();
        // Two passes complete the two-step challenge and clear its combat data.
        first.Challenge.Passed();
        Assert.True(first.Challenge.IsCompleted);
        Assert.Null(first.Challenge.CombatData);

        TestGame.Reload();
        string name;
        // Storage holds an entry for the low star even though its name is null; the first star
        // reloads at step 2.
        Assert.True(Game.Storage.Manager.Challenges.TryGetChallenge(low.Id, out name));
        Assert.Null(name);
        Assert.Equal(2, new Star(first.Id).Challenge.CurrentStep);
    }

    [Fact]
    public void BuyEventTradesOnlyWhatThePlayerHoldsAndIsSavedForTheStar()
    {
        StartGame();
        GalaxyMap.Instance.MoveTo(FindEvent("$EventMerchant"));
        var e = Data.CurrentStar.Event;
        var price = e.PlayerItems.Single().Price;
        // The player pays 75% of the item price, rounded: an item priced 1001 costs 751.
        Assert.Equal(Mathf.RoundToInt(e.EventItems.Single().Price * 0.75f), price);
        // One credit short blocks the action; exactly the price is enough and leaves zero.
        Data.Player.Money = price - 1;
        Assert.False(e.CanExecute(0));
        Data.Player.Money = price;
        var ships = Data.Player.Fleet.Ships.Count();

        e.ExecuteAction(0);

        Assert.Equal(0, Data.Player.Money);
        Assert.Equal(ships + 1, Data.Player.Fleet.Ships.Count());
        Assert.True(e.IsCompleted);
        TestGame.Reload();
        Assert.True(Data.CurrentStar.Event.IsCompleted);
    }

    [Fact]
    public void SellEventTakesTheEventItemsForMoney()
    {
        StartGame();
        GalaxyMap.Instance.MoveTo(FindEvent("$EventCollector"));
        var e = Data.CurrentStar.Event;
        var module = e.EventItems.Single();
        // Selling is blocked until the module is in the inventory.
        Assert.False(e.CanExecute(0));
        module.AddToInventory();
        var money = Data.Player.Money;

        e.ExecuteAction(0);

        Assert.False(module.IsInInventory);
        Assert.Equal(money + e.PlayerItems.Single().Price, Data.Player.Money);
        Assert.True(e.IsCompleted);
    }

    [Fact]
    public void AttackCompletesADefendEventOnlyOnVictory()
    {
        StartGame();
        GalaxyMap.Instance.MoveTo(FindEvent("$EventColony"));
        var e = Data.CurrentStar.Event;
        var credits = Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level);
        // The offered reward is twice DefaultCredits for the star's level.
        Assert.Equal(2 * credits, e.PlayerItems.Single().Price);

        // A lost defence leaves the event open for another try.
        Fight(() => e.ExecuteAction(0), false);
        Assert.False(e.IsCompleted);
        var money = Data.Player.Money;
        Fight(() => e.ExecuteAction(0), true);

        Assert.True(e.IsCompleted);
        // The win adds 3 × DefaultCredits, one DefaultCredits more than the listed reward.
        Assert.Equal(money + 3 * credits, Data.Player.Money);
    }

    [Fact]
    public void GuardianIsRemovedByAWonBattleAndStaysGone()
    {
        StartGame();
        GalaxyMap.Instance.MoveTo(1);
        var guardian = Data.CurrentStar.Guardian;
        var fleet = guardian.Fleet.ToList();
        // Fleet returns the same ships on every read.
        Assert.Equal(fleet, guardian.Fleet);
        Assert.Equal(Ships.ShipRarity.Boss, fleet.Last().Data.Ship.Rarity);
        Assert.Equal(FleetGenerator.CalculatePower(fleet), guardian.Power);
        var data = guardian.CombatData;
        // The player side is the active ships, with empty slots left out.
        Assert.Equal(Data.Player.Fleet.ActiveShips.Where(ship => ship != null), data.FirstFleet.Ships);
        Assert.Equal(fleet, data.SecondFleet.Ships);

        Fight(() => Manager.Instance.StartBattle(data, () => Data.CurrentStar.Guardian.Remove()), true);

        Assert.Empty(guardian.Fleet);
        Assert.Equal(0, guardian.Power);
        TestGame.Reload();
        Assert.Empty(Data.CurrentStar.Guardian.Fleet);
    }

    [Fact]
    public void BossFleetIsTheFactionBossEscortedFromLevel3()
    {
        StartGame();
        // With first argument 2 and second argument 3, which the asserts tie to the boss's
        // faction, the fleet is the lone boss at module level 1. With 10 it gains escorts and the
        // boss reaches level 5. The same arguments always give the same ship ids.
        var boss = Assert.Single(Data.FleetGenerator.GenerateBossFleet(2, 3, 7));
        Assert.Equal(3, boss.Data.Ship.Faction);
        Assert.Equal(1, BossLevel(boss));
        var fleet = Data.FleetGenerator.GenerateBossFleet(10, 3, 7).ToList();
        Assert.True(fleet.Count > 1);
        Assert.Equal(Ships.ShipRarity.Boss, fleet.Last().Data.Ship.Rarity);
        Assert.Equal(5, BossLevel(fleet.Last()));
        Assert.Equal(fleet.Select(ship => ship.Id), Data.FleetGenerator.GenerateBossFleet(10, 3, 7).Select(ship => ship.Id));

        // Easy mode is set, saved and reloaded before the same call yields a level-2 boss.
        Game.Storage.Manager.Game.EasyMode = true;
        TestGame.Reload();
        Assert.Equal(2, BossLevel(Data.FleetGenerator.GenerateBossFleet(10, 3, 7).Last()));
    }

    [Fact]
    public void GalaxyMapMovesAndRetreatsAcrossReloads()
    {
        StartGame();
        // A new game starts at star 0, at level 0 or 1.
        Assert.Equal(0, Data.CurrentStar.Id);
        Assert.InRange(Data.CurrentStar.Level, 0, 1);
        GalaxyMap.Instance.MoveTo(3);
        GalaxyMap.Instance.MoveTo(5);
        var star = Data.CurrentStar;
        Assert.Equal(5, star.Id);

        TestGame.Reload();
        Assert.Equal(new[] { 5, star.Level, star.Faction }, new[] { Data.CurrentStar.Id, Data.CurrentStar.Level, Data.CurrentStar.Faction });
        // Retreat returns to the star visited before 5, and a reload keeps 3.
        GalaxyMap.Instance.Retreat();
        Assert.Equal(3, Data.CurrentStar.Id);
        TestGame.Reload();
        Assert.Equal(3, Data.CurrentStar.Id);
    }
}
