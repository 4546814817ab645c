/*
 * Each test begins with TestGame.Start and builds its ships from data ids, or from tutorial target
 * specifications. It then starts a battle and steps simulated time with TestGame.Frames, reading
 * Combat.Manager.Instance.Scene between frames. Use is the usual way a test drives a ship: it
 * switches on a system through the ship's controller. A test can also set Course and Thrust
 * directly, or call the ship's collision and behaviour methods itself. Results are checked through
 * the onWin and onLose callbacks and through Data.Player's money, energy and experience.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Module;
using Model;
using Model.Bullets;
using Model.Collision;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles through Game.Manager.StartBattle; a test wins or loses by dropping a ship's hit points to
/// zero (Combat.Manager.Instance.Scene.EnemyShip / PlayerShip) and running a frame.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// The optional module goes into the ship's module list before any battle starts, so a test can
    /// fit one device in a single call.
    /// </summary>
    static Ship NewShip(string id, IModule module = null)
    {
        var ship = new Ship(Data.GetShipData(id));
        if (module != null)
            ship.Modules.Add(module);
        return ship;
    }

    /// <summary>
    /// Tutorial targets come from a specification resource rather than from Data: a kind of 1 loads
    /// Prefabs/Ships/Tutorial/target1.
    /// </summary>
    static Ship Target(int kind)
    {
        return new Ship(new Ships.ShipData(Resources.Load<Ships.ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target" + kind)));
    }

    /// <summary>
    /// A null onWin becomes an empty action, while onLose is passed on as given, possibly null.
    /// Reading Scene requires the battle to start at once: when StartBattle refuses,
    /// Combat.Manager.Instance stays null (see the energy test at its end).
    /// </summary>
    static Combat.Scene Start(CombatData data, Action onWin = null, Action onLose = null)
    {
        Game.Manager.Instance.StartBattle(data, onWin ?? (() => { }), onLose);
        return Combat.Manager.Instance.Scene;
    }

    /// <summary>
    /// The player fleet is the given ship followed by a spare f1s1, and the enemy fleet is the
    /// given ship alone.
    /// </summary>
    static Combat.Scene Start(Ship player, Ship enemy)
    {
        TestGame.Start();
        return Start(new CombatData(new[] { player, NewShip("f1s1") }, new[] { enemy }));
    }

    /// <summary>
    /// Taking the ship's whole current Life from its hit points leaves it at zero.
    /// </summary>
    static void Kill(IShipModel ship)
    {
        ship.HitPoints.Get(ship.Life);
    }

    /// <summary>
    /// Picks the first system in Systems that matches and switches it on by its index; First throws
    /// if no system matches. The index is returned so that a test can read the system back, as the
    /// satellite test does.
    /// </summary>
    static int Use(IShipModel ship, Func<ISubSystem, bool> system)
    {
        var id = ship.Systems.IndexOf(ship.Systems.First(system));
        ship.Controller.SetSystemState(id, true);
        return id;
    }

    [Fact]
    public void BattleIsFlownFoughtAndWon()
    {
        TestGame.Start();
        var fleet = Data.Player.Fleet.ActiveShips.Where(ship => ship != null).ToList();
        // Money and energy are read before the battle to check what starting it costs and what
        // winning it pays.
        var money = Data.Player.Money;
        var energy = Data.Player.Energy.Value;
        var won = false;
        var scene = Start(new CombatData(fleet, new[] { NewShip("f2s1") }), () => won = true);
        var player = scene.PlayerShip;
        var enemy = scene.EnemyShip;
        // Starting a battle takes one unit of player energy at once, before any frame runs.
        Assert.Equal(energy - 1, Data.Player.Energy.Value);
        Assert.IsType<DefaultShipController>(player.Controller);
        Assert.IsType<Ai.Controller>(enemy.Controller);

        // Course is in degrees: with 90 and full thrust, 50 frames must turn the ship to 90 (to 2
        // decimals) and carry it above y = 1.
        player.Controller.Course = 90;
        player.Controller.Thrust = 1;
        TestGame.Frames(50);
        Assert.Equal(90, player.Rotation, 2);
        Assert.True(player.Position.y > 1);

        // With the thrust off, the first weapon is switched on and the ship is aimed at the enemy
        // every frame. This repeats until the enemy is first hit (Percentage below 1) or 500
        // frames pass.
        player.Controller.Thrust = 0;
        Use(player, system => system is IWeapon);
        for (var i = 0; i < 500 && enemy.HitPoints.Percentage == 1; i++)
        {
            player.Controller.Course = RotationHelpers.Angle(enemy.Position - player.Position);
            TestGame.Frames(1);
        }
        Assert.True(enemy.HitPoints.Percentage < 1);

        Kill(enemy);
        TestGame.Frames(1);
        Assert.True(won);
        Assert.Null(Combat.Manager.Instance);
        // A win pays the default credits for the current star's level on top of the money held
        // before.
        Assert.Equal(money + Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level), Data.Player.Money);
        // The first fleet ship gains 40 experience, which is also recorded as saved; the second
        // ship gains none.
        Assert.Equal(40, fleet[0].Experience);
        Assert.Equal(40, fleet[0].LastSavedExperience);
        Assert.Equal(0, fleet[1].Experience);
    }

    [Fact]
    public void TutorialIsWonWithItsMessagesAndUnlocksItsAchievement()
    {
        TestGame.Start();
        // A Console with a Text is created so the tutorial has somewhere to show its messages; the
        // loop below samples that text.
        var console = new GameObject("Console").AddComponent<Console>();
        console.Text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        // The achievement list is emptied first, so the later Contains shows that this battle
        // unlocked the achievement.
        Plugins.GooglePlayFacade.Instance.Achievements.Clear();
        var money = Data.Player.Money;
        var energy = Data.Player.Energy.Value;
        var data = Tutorial.CombatData;
        Assert.Equal(100, data.FirstFleet.Ships.Count());
        Assert.Equal(9, data.SecondFleet.Ships.Count());
        Assert.Equal(0, data.TimeLimit);

        Game.Manager.Instance.StartBattle(data, () => Tutorial.Completed = true);
        var scene = Combat.Manager.Instance.Scene;
        // The tutorial leaves the energy timer running and, as checked at the end, takes no
        // energy. Contrast the normal battle at zero energy in the last test, which pauses the
        // timer.
        Assert.False(Data.Player.Energy.Paused);
        var messages = new List<string>();
        // Each pass records the console text, kills whichever enemy is current and steps one
        // frame, until the battle closes. The first sample is taken before any frame, so message 1
        // must already be showing when StartBattle returns.
        while (Combat.Manager.Instance != null)
        {
            messages.Add(console.Text.text);
            if (scene.EnemyShip != null)
                Kill(scene.EnemyShip);
            TestGame.Frames(1);
        }

        var keys = new[] { "1", "2_0", "3", "4", "5", "6", "7" };
        // Distinct keeps the order of first appearance, so exactly these seven localized messages
        // must appear, in this key order, with no other text among them.
        Assert.Equal(keys.Select(key => LocalizationManager.GetLocalizedString("$TutorialMessage" + key)), messages.Distinct());
        Assert.True(Tutorial.Completed);
        Assert.Contains(Achievements.TutorialAchievementId, Plugins.GooglePlayFacade.Instance.Achievements);
        // The tutorial pays no money and costs no energy.
        Assert.Equal(money, Data.Player.Money);
        Assert.Equal(energy, Data.Player.Energy.Value);
    }

    [Fact]
    public void BerserkerConditionReadsTheShipModels()
    {
        var scene = Start(NewShip("f1s1"), NewShip("f2s1"));
        // The context is built from the player ship and then the enemy ship, and the condition is
        // built with a threshold of 0.5.
        var context = new Ai.Context(scene.PlayerShip, scene.EnemyShip);
        var condition = new Ai.BerserkerCondition(0.5f);
        Assert.False(condition.IsTrue(context));
        // Taking 60% of the enemy's Life leaves it at 40%, which turns the condition true; at full
        // hit points it was false.
        scene.EnemyShip.HitPoints.Get(scene.EnemyShip.Life * 0.6f);
        Assert.True(condition.IsTrue(context));
    }

    [Theory]
    [InlineData("f1s1", typeof(SingleShotCannon))]
    [InlineData("f1s2", typeof(MultiShotCannon))]
    [InlineData("f1s3", typeof(AutoTargetCannon))]
    public void EachCannonFiresForEnergy(string id, Type type)
    {
        var ship = NewShip(id);
        var scene = Start(ship, NewShip("f1s1"));
        var player = scene.PlayerShip;
        var energy = player.Energy.Value;
        // Switches on the system whose class is exactly the cannon type named in the test row.
        Use(player, system => system.GetType() == type);
        TestGame.Frames(1);
        // Counts the player-side bullets (Side 0) that exist after one frame.
        var bullets = scene.Units.OfType<Bullet>().Count(bullet => bullet.Side == 0);
        // The energy cost comes from the ship's weapon whose WeaponType string equals the cannon's
        // class name.
        var cost = ship.Weapons.First(weapon => weapon.Weapon.WeaponType == type.Name).Weapon.EnergyConsumption;
        Assert.True(bullets > 0);
        // Each bullet costs one EnergyConsumption, compared to 3 decimals: for example, 3 bullets
        // at a cost of 2 must leave the energy 6 lower.
        Assert.Equal(energy - bullets * cost, player.Energy.Value, 3);
    }

    [Fact]
    public void ModuleDevicesRepairShieldAndRam()
    {
        var ship = NewShip("f1s1");
        ship.Modules.Add(new RepairSystem { Level = 1 });
        ship.Modules.Add(new EnergyShield { Level = 1 });
        ship.Modules.Add(new Ram { Level = 1 });
        var scene = Start(ship, NewShip("f1s1"));
        var player = scene.PlayerShip;
        var enemy = scene.EnemyShip;

        // After 50 hit points are taken, 50 frames of the level-1 repair system must bring Life to
        // 51 (to 1 decimal).
        player.HitPoints.Get(50);
        TestGame.Frames(50);
        Assert.Equal(51, player.Life, 1);

        // The shield takes up to 10 damage of a hit for 1 energy a point, while there is energy.
        var energy = player.Energy.Value;
        // A 15-damage hit against a shield with energy costs 10 energy, and Life falls by the
        // remaining 5, from 51 to 46.
        player.OnCollision(new Impact { damage = 15 });
        Assert.Equal(46, player.Life, 1);
        Assert.Equal(energy - 10, player.Energy.Value, 1);
        // Taking the energy amount read before the hit drains what is left, so the second
        // 15-damage hit lands in full: 46 - 15 = 31.
        player.Energy.Get(energy);
        player.OnCollision(new Impact { damage = 15 });
        Assert.Equal(31, player.Life, 1);

        // The ships close head-on at 5 each. The player carries the Ram, so its collision gives
        // itself and the enemy the same positive damage (to 3 decimals).
        player.Velocity = new Vector2(5, 0);
        enemy.Velocity = new Vector2(-5, 0);
        Impact self = new Impact(), target = new Impact();
        player.CollisionBehaviour.Process(enemy, 0.02f, ref self, ref target);
        Assert.True(self.damage > 0);
        Assert.Equal(self.damage, target.damage, 3);
        self = target = new Impact();
        // The enemy has no ram, so its own collision processing deals the player no damage.
        enemy.CollisionBehaviour.Process(player, 0.02f, ref self, ref target);
        Assert.Equal(0, target.damage);
    }

    [Fact]
    public void SelfDestructBlowsUpItsShipAndHurtsEnemiesAround()
    {
        var scene = Start(NewShip("f1s1", new SelfDestruct { Level = 1 }), NewShip("f1s1"));
        var player = scene.PlayerShip;
        var enemy = scene.EnemyShip;
        // The player flies forward until it is within 5 units of the enemy, or until 500 frames
        // pass, so that the enemy is near when the device fires.
        player.Controller.Thrust = 1;
        for (var i = 0; i < 500 && (enemy.Position - player.Position).magnitude > 5; i++)
            TestGame.Frames(1);
        Use(player, system => system is SelfDestructDevice);
        TestGame.Frames(1);
        // The device leaves its own ship at 0 Life and the nearby enemy at 50.
        Assert.Equal(0, player.Life);
        Assert.Equal(50, enemy.Life, 1);
    }

    [Fact]
    public void ImmobilizerHaltsAShipForItsLifetimeAndImmunityRefusesIt()
    {
        // The enemy carries the boss module; the last assert shows that this makes it refuse the
        // immobilizer.
        var scene = Start(NewShip("f1s1"), NewShip("f1s1", new Game.Module.Internal.BossModule { Level = 1 }));
        var player = scene.PlayerShip;
        // AddBehaviour returns true when the ship takes the behaviour; here the lifetime argument
        // is 1.
        Assert.True(player.AddBehaviour(new ImmobilizerShipBehaviour(player, 1, Color.white)));
        player.Controller.Course = 90;
        player.Controller.Thrust = 1;
        // Within the first 45 frames the ship stays at (-10, 0) with rotation 0, despite course 90
        // and full thrust. After 45 more frames it is free and has turned to 90.
        TestGame.Frames(45);
        Assert.Equal(0, player.Rotation);
        Assert.Equal(new Vector2(-10, 0), player.Position);
        TestGame.Frames(45);
        Assert.Equal(90, player.Rotation, 2);
        Assert.False(scene.EnemyShip.AddBehaviour(new ImmobilizerShipBehaviour(scene.EnemyShip, 1, Color.white)));
    }

    [Fact]
    public void TutorialTargetsCircleAndChooseWhatTheyHit()
    {
        TestGame.Start();
        // The first enemy in is Target(1); Target(4) comes in after it is killed.
        var scene = Start(new CombatData(new[] { NewShip("f1s1") }, new[] { Target(1), Target(4) }));
        var player = scene.PlayerShip;
        // The bullet has zero position and velocity; it is made only to ask the targets whether
        // they interact with bullets.
        var bullet = new Bullet(player, Vector2.zero, 0, Vector2.zero, new Ships.WeaponSpecification());
        var target = scene.EnemyShip;
        TestGame.Frames(25);
        // After 25 frames the first target's heading differs from 180 by 60 degrees and it is no
        // longer at (10, 0).
        Assert.Equal(60, Mathf.DeltaAngle(180, target.Rotation), 2);
        Assert.NotEqual(new Vector2(10, 0), target.Position);
        // Target 1 ignores the player's ship but takes bullets.
        Assert.False(target.CollisionBehaviour.CanInteract(player));
        Assert.True(target.CollisionBehaviour.CanInteract(bullet));

        Kill(target);
        TestGame.Frames(1);
        // Target 4, which enters after target 1 dies, is the opposite: it collides with the ship
        // and ignores bullets.
        Assert.True(scene.EnemyShip.CollisionBehaviour.CanInteract(player));
        Assert.False(scene.EnemyShip.CollisionBehaviour.CanInteract(bullet));
    }

    [Fact]
    public void SatelliteFollowsItsShipAndFires()
    {
        var scene = Start(NewShip("f1s3"), NewShip("f1s1"));
        var player = scene.PlayerShip;
        // The index returned by Use reads the satellite back out of Systems.
        var satellite = (ISatellite)player.Systems[Use(player, system => system is ISatellite)];
        player.Controller.Course = 90;
        player.Controller.Thrust = 1;
        var fired = false;
        for (var i = 0; i < 150; i++)
        {
            TestGame.Frames(1);
            // The |= keeps fired true once any frame has had a player bullet on the field.
            fired |= scene.Units.OfType<Bullet>().Any(bullet => bullet.Side == 0);
        }
        // After 150 frames the ship has moved above y = 2, and the satellite must have kept within
        // 1 unit of it.
        Assert.True(player.Position.y > 2);
        Assert.True((satellite.Position - player.Position).magnitude < 1);
        Assert.True(fired);
    }

    [Fact]
    public void DroneBayLaunchesDronesThatAreLostWithTheirShip()
    {
        var scene = Start(NewShip("f2r1"), NewShip("f1s1"));
        var carrier = scene.PlayerShip;
        // Every drone bay is switched on, by the system indices that DefaultShipController
        // reports.
        foreach (var id in DefaultShipController.GetDroneBayIndices(carrier))
            carrier.Controller.SetSystemState(id, true);
        TestGame.Frames(10);
        // Single throws unless exactly one player-side ship other than the carrier exists after 10
        // frames.
        var drone = scene.Units.OfType<IShipModel>().Single(ship => ship.Side == 0 && ship != carrier);
        Assert.IsType<Ai.Controller>(drone.Controller);

        Kill(carrier);
        TestGame.Frames(1);
        // The carrier's death brings on the next player ship, the spare f1s1 from Start, and its
        // drone dies with it (Life 0).
        Assert.NotSame(carrier, scene.PlayerShip);
        Assert.Equal(0, drone.Life);
    }

    [Fact]
    public void NextShipEntersWhenOneDiesAndTheSideWithoutShipsLoses()
    {
        TestGame.Start();
        var money = Data.Player.Money;
        bool? won = null;
        var enemies = new[] { NewShip("f1s1"), NewShip("f2s1") };
        var scene = Start(new CombatData(new[] { NewShip("f1s1") }, enemies), () => won = true, () => won = false);
        var first = scene.EnemyShip;
        Kill(first);
        TestGame.Frames(1);
        Assert.NotSame(first, scene.EnemyShip);
        // Destroyed lists the lost Ship objects that were passed in, not the scene models: here
        // only enemies[0].
        Assert.Equal(enemies.Take(1), scene.Destroyed);

        Kill(scene.PlayerShip);
        TestGame.Frames(1);
        // The player's only ship has died, so onLose runs, won becomes false and the player's
        // money stays the same.
        Assert.False(won);
        Assert.Equal(money, Data.Player.Money);
    }

    [Fact]
    public void RunningOutOfTimeIsADefeat()
    {
        TestGame.Start();
        bool? won = null;
        var data = new CombatData(new[] { NewShip("f1s1") }, new[] { NewShip("f1s1") }) { TimeLimit = 1 };
        Start(data, () => won = true, () => won = false);
        // With a TimeLimit of 1 and both ships alive, no result exists after 45 frames; 10 frames
        // later the battle has been lost.
        TestGame.Frames(45);
        Assert.Null(won);
        TestGame.Frames(10);
        Assert.False(won);
    }

    [Theory]
    [InlineData(false, CombatData.CombatRewardsMode.Default)]
    [InlineData(true, CombatData.CombatRewardsMode.Default)]
    [InlineData(false, CombatData.CombatRewardsMode.None)]
    public void VictoryRewards(bool noDefaultRewards, CombatData.CombatRewardsMode mode)
    {
        TestGame.Start();
        var money = Data.Player.Money;
        var data = new CombatData(new[] { NewShip("f1s1") }, new[] { NewShip("f1s1") })
        {
            NoDefaultRewards = noDefaultRewards, RewardsMode = mode, SpecialRewards = new IProduct[] { new MoneyItem(500) }
        };
        // The overload without TestGame.Start is used, since the game was started just above.
        Kill(Start(data).EnemyShip);
        TestGame.Frames(1);
        // The special 500 is always paid in Default mode, and the default credits are added unless
        // NoDefaultRewards is set; None pays nothing. For example, with default credits of 100 the
        // three rows expect +600, +500 and +0.
        var expected = mode == CombatData.CombatRewardsMode.None ? 0 : 500 + (noDefaultRewards ? 0 : Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level));
        Assert.Equal(money + expected, Data.Player.Money);
    }

    [Fact]
    public void BattleTakesEnergyRefusesAtZeroAndPausesTheTimer()
    {
        TestGame.Start();
        var energy = Data.Player.Energy;
        // Energy is used up until one unit is left, so this battle takes the last one.
        while (energy.Value > 1)
            energy.Consume();
        var ships = new[] { NewShip("f1s1") };
        // The same Ship object is placed on both sides.
        Kill(Start(new CombatData(ships, ships.ToList())).EnemyShip);
        // While the battle runs with energy at 0, the energy timer is paused; the frame that ends
        // the battle starts it again.
        Assert.Equal(0, energy.Value);
        Assert.True(energy.Paused);
        TestGame.Frames(1);
        Assert.False(energy.Paused);

        var won = false;
        // At zero energy StartBattle refuses: no combat exists afterwards and onWin never runs.
        // That is why the plain call is used here rather than Start, which reads Scene.
        Game.Manager.Instance.StartBattle(new CombatData(ships, ships.ToList()), () => won = true);
        Assert.Null(Combat.Manager.Instance);
        TestGame.Frames(1);
        Assert.False(won);
    }
}
