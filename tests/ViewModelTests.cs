/*
 * Tests the game's view models inside a scene built the way the host builds it. UiScene creates
 * hidden panels with a PanelController and fills their component fields with child objects by
 * reflection. It also builds item lists whose entries the view models reuse or clone, drives
 * battles to an end, and reads which list items are shown. Each test starts a new game, sets state
 * through Data, builds its panel and opens it with Show, then clicks or toggles controls and
 * checks both the UI and the game state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Module;
using Gui;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ViewModel;
using Xunit;
using static UiScene;

/// <summary>The host's list container (a vertical layout group).</summary>
public class Group : LayoutGroup { }

/// <summary>Builds UI as the host's scene holds it: GameObjects, components, fields set.</summary>
static class UiScene
{
    public static void NewGame() => TestGame.Start();

    public static void Frame() => TestGame.Frames(1);

    /// <summary>
    /// With no parent the object is left at the root of the scene.
    /// </summary>
    public static GameObject Go(string name, Component parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The child takes the component type's name when no name is given.
    /// </summary>
    public static T Add<T>(Component parent, string name = null) where T : Component => Go(name ?? typeof(T).Name, parent).AddComponent<T>();

    /// <summary>A hidden panel with its PanelController and its UI fields filled.</summary>
    public static T Panel<T>() where T : Component
    {
        // The object is deactivated before its components are added, so the panel stays hidden
        // until Show opens it, after the test has set its lists.
        var go = Go(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<PanelController>();
        return Fill(go.AddComponent<T>());
    }

    /// <summary>Gives each unset component field a child object of its name (tests set the lists).</summary>
    public static T Fill<T>(T target) where T : Component
    {
        // Public fields only; a field that already holds a value is kept, so Fill on an already
        // set item changes nothing there.
        foreach (var field in target.GetType().GetFields())
        {
            var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Graphic is abstract, so such fields get an Image, the concrete component the tests
            // read back.
            if (type == typeof(Graphic))
                type = typeof(Image);
            // Abstract types and non-component types such as sprites and colors are left for the
            // test to set.
            if (field.GetValue(target) != null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                continue;
            var go = Go(field.Name, target);
            // A RectTransform field takes the child's own transform instead of a new component.
            var value = type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            // Items placed in the scroll content end up as children of the ScrollRect's own
            // object.
            if (value is ScrollRect scroll)
                scroll.content = (RectTransform)go.transform;
            // Nested panels stay hidden like top-level ones; other view models from the ViewModel
            // namespace are filled recursively, which gives them their own controls.
            if (value is PanelController)
                go.SetActive(false);
            else if (type.Namespace == "ViewModel")
                Fill(value);
            // Array fields receive a one-element array holding the child cast to RectTransform, so
            // their element type must be RectTransform; this is how CompletedOnlyControls[0] and
            // NotCompletedOnlyControls[0] exist.
            field.SetValue(target, field.FieldType.IsArray ? new[] { (RectTransform)value } : value);
        }
        return target;
    }

    /// <summary>Closes and opens the panel: its OnEnable reads the game again.</summary>
    public static void Show(Component panel)
    {
        // Closing first means Open always re-enables the panel, even one that is already visible.
        panel.GetComponent<PanelController>().Close();
        panel.GetComponent<PanelController>().Open();
    }

    public static bool Visible(Component panel) => panel.GetComponent<PanelController>().IsVisible;

    /// <summary>
    /// activeSelf reads the object's own flag, so an item counts as on even when a parent is
    /// hidden.
    /// </summary>
    public static bool On(Component item) => item.gameObject.activeSelf;

    /// <summary>A list of count items made by item (the view models clone the last one for more).</summary>
    public static Group List(Component parent, Action<GameObject> item, int count = 1)
    {
        // All count template items start under the group; the view models reuse or clone them as
        // needed.
        var group = Add<Group>(parent);
        for (var i = 0; i < count; i++)
            item(Go("Item", group));
        return group;
    }

    /// <summary>
    /// Only direct children that are active count, in sibling order; an item without a T component
    /// gives null.
    /// </summary>
    public static List<T> Shown<T>(Component group) => group.transform.Cast<Transform>().Where(On).Select(item => item.GetComponent<T>()).ToList();

    /// <summary>
    /// Each ship item gets a filled ShipInfoViewModel whose module list starts with one Image
    /// entry.
    /// </summary>
    public static void ShipInfo(GameObject item) => Fill(item.AddComponent<ShipInfoViewModel>()).ModulesGroup = List(item.transform, module => module.AddComponent<Image>());

    /// <summary>
    /// The icon is a child, which the challenge test reads back with
    /// GetComponentInChildren&lt;Image&gt;.
    /// </summary>
    public static void ShipIcon(GameObject item) => Add<Image>(item.transform, "Icon");

    /// <summary>Drops the losing side's ship each frame until the battle is over.</summary>
    public static void Finish(bool victory)
    {
        // There is no frame cap, so a battle that never ends hangs the test; each frame removes
        // the whole Life of the losing side's current ship.
        while (Combat.Manager.Instance != null)
        {
            var scene = Combat.Manager.Instance.Scene;
            var ship = victory ? scene.EnemyShip : scene.PlayerShip;
            if (ship != null)
                ship.HitPoints.Get(ship.Life);
            Frame();
        }
    }

    /// <summary>
    /// Only stars 0 to 59 are searched; First throws if none of them matches.
    /// </summary>
    public static Star FindStar(Func<Star, bool> predicate) => Enumerable.Range(0, 60).Select(id => new Star(id)).First(predicate);

    public static string Text(string key, params string[] args) => LocalizationManager.GetLocalizedString(key, args);

    /// <summary>
    /// The ship is built from its data only and is not put in the player's fleet.
    /// </summary>
    public static Ship NewShip(string id) => new Ship(Data.GetShipData(id));

    public static IModule Module(Type type, int level)
    {
        // The module is created at the given level and placed in the player's fleet, so the
        // pickers and the workshop list it.
        var module = type.CreateInstance(level);
        Data.Player.Fleet.Add(module);
        return module;
    }
}

public class ViewModelTests
{
    [Fact]
    public void ChallengePanelShowsTheStepAndItsBattlePassesIt()
    {
        NewGame();
        // The star's challenge has several steps, so the star row can show one lit star among
        // unlit ones.
        Data.CurrentStar = FindStar(star => star.Challenge.TotalSteps > 1);
        var challenge = Data.CurrentStar.Challenge;
        var panel = Panel<ChallengePanelViewModel>();
        // One player icon template and three enemy ones; five star images are more than any step
        // count here, so the extra ones must be hidden.
        panel.PlayerShipsGroup = List(panel, ShipIcon);
        panel.EnemyShipsGroup = List(panel, ShipIcon, 3);
        panel.Stars = List(panel, item => item.AddComponent<Image>(), 5).gameObject.AddComponent<ImagesColorSelector>();
        Show(panel);

        var step = challenge.CombatData;
        // Reads each shown item's icon sprite, expected in fleet order and equal to each ship's
        // Shape.
        Func<Component, IEnumerable<Sprite>> icons = group => Shown<Transform>(group).Select(item => item.GetComponentInChildren<Image>().sprite);
        Assert.Equal(step.FirstFleet.Ships.Select(ship => ship.Shape), icons(panel.PlayerShipsGroup));
        Assert.Equal(step.SecondFleet.Ships.Select(ship => ship.Shape), icons(panel.EnemyShipsGroup));
        Assert.True(On(panel.NotCompletedOnlyControls[0]) && !On(panel.CompletedOnlyControls[0]));

        panel.StartButtonClicked();
        Finish(true);
        Show(panel);
        var lit = Shown<Image>(panel.Stars).Select(star => star.color.Equals(panel.Stars.EnabledColor));
        // After one won step only the first shown star has the enabled color, and exactly
        // TotalSteps stars are shown: for three steps the pattern is true, false, false.
        Assert.Equal(Enumerable.Range(0, challenge.TotalSteps).Select(i => i == 0), lit);

        // The remaining steps are passed directly; the panel then shows no fleets and swaps its
        // controls.
        while (!challenge.IsCompleted)
            challenge.Passed();
        Show(panel);
        Assert.Empty(Shown<Transform>(panel.PlayerShipsGroup).Concat(Shown<Transform>(panel.EnemyShipsGroup)));
        Assert.True(On(panel.CompletedOnlyControls[0]) && !On(panel.NotCompletedOnlyControls[0]));
    }

    [Fact]
    public void EventPanelShowsTheTradeAndClosesWhenItIsDone()
    {
        NewGame();
        // A star whose event checks the player's items, so the money condition decides the first
        // button.
        Data.CurrentStar = FindStar(star => star.Event.CheckPlayerItemsAvailability);
        var e = Data.CurrentStar.Event;
        var price = e.PlayerItems.First().Price;
        // One credit short of the first player item's price.
        Data.Player.Money = price - 1;
        var panel = Panel<EventPanelViewModel>();
        Show(panel);

        Assert.Equal(e.Description, panel.Description.text);
        Assert.Equal(e.Actions, new[] { panel.ActionText1.text, panel.ActionText2.text });
        Assert.True(!panel.ActionButton1.interactable && panel.ActionButton2.interactable && !On(panel.ActionButton3) && On(panel.NotEnoughMoneyText));
        Assert.Equal(price.ToString(), panel.RequiredMoneyText.text);
        Assert.Equal(e.EventItems.First().Name, panel.EventItemText.text);

        // Clicking while short does nothing and the panel stays open; with the exact price the
        // trade goes through, the panel closes and the event's item joins the fleet as a ship.
        panel.ActionButtonClicked(0);
        Assert.True(Visible(panel));
        Data.Player.Money = price;
        panel.ActionButtonClicked(0);
        Assert.False(Visible(panel));
        Assert.Contains(Data.Player.Fleet.Ships, ship => ship.Id == e.EventItems.First().Id);
    }

    [Fact]
    public void EventPanelShowsTheCompletedStateAfterTheDefenceIsWon()
    {
        NewGame();
        Data.CurrentStar = FindStar(star => star.Event.Description == Text("$EventColony"));
        // The map is registered on Game.Manager and made the panel's parent, so the test can see
        // the map hidden during battle and the panel shown with it afterward.
        var map = Go("Map");
        Game.Manager.Instance.Map = map;
        var panel = Panel<EventPanelViewModel>();
        panel.transform.SetParent(map.transform);
        Show(panel);
        Assert.True(panel.ActionButton1.interactable && !On(panel.CompletedOnlyControls[0]));

        panel.ActionButtonClicked(0);
        // The defence battle hides the map; after the win the map and the panel under it are
        // active again, in the completed state.
        Assert.False(map.activeSelf);
        Finish(true);
        Assert.True(map.activeSelf && On(panel.CompletedOnlyControls[0]) && !On(panel.NotCompletedOnlyControls[0]));
    }

    static GuardianPanelViewModel GuardianPanel()
    {
        var panel = Panel<GuardianPanelViewModel>();
        panel.ShipsLayoutGroup = List(panel, ShipInfo);
        // Threat colors carry the level 1 to 5 in their red channel, so the tests read the threat
        // level straight from ThreatImage.color.r.
        panel.ThreatColors = Enumerable.Range(1, 5).Select(i => new Color(i, 0, 0)).ToArray();
        return panel;
    }

    [Fact]
    public void GuardianPanelShowsTheFleetAndThreatAndAttackRetreatsOnDefeat()
    {
        NewGame();
        // The list starts with a single ShipInfo template and must grow to the size of star 8's
        // guardian fleet.
        GalaxyMap.Instance.MoveTo(8);
        var fleet = Data.CurrentStar.Guardian.Fleet;
        var panel = GuardianPanel();
        Show(panel);

        var items = Shown<ShipInfoViewModel>(panel.ShipsLayoutGroup);
        Assert.Equal(fleet.Select(ship => ship.Icon), items.Select(item => item.Icon.sprite));
        // PadLeft(1, '0') turns an empty level text into "0", so a rank-0 ship passes with blank
        // text, while "3" stays "3".
        Assert.Equal(fleet.Select(ship => ship.Rank.ToString()), items.Select(item => item.LevelText.text.PadLeft(1, '0')));
        Assert.Equal(fleet.Select(ship => ship.Modules.Count(module => module != null)), items.Select(item => Shown<Image>(item.ModulesGroup).Count));
        // The red channel gives the threat level, which picks the $ThreatLevel key placed inside
        // $ThreatText.
        var level = (int)panel.ThreatImage.color.r;
        Assert.Equal(Text("$ThreatText", Text("$ThreatLevel" + level)), panel.ThreatText.text);

        panel.Attack();
        // After the lost battle, one more frame is run before the player is expected back at star
        // 0.
        Finish(false);
        Frame();
        Assert.Equal(0, Data.CurrentStar.Id);
        GalaxyMap.Instance.MoveTo(8);
        // Retreat without fighting also returns to star 0.
        panel.Retreat();
        Assert.Equal(0, Data.CurrentStar.Id);
    }

    [Fact]
    public void ThreatIsLowAgainstADefeatedGuardianAndDeadlyWithNoPowerOnEitherSide()
    {
        NewGame();
        var panel = GuardianPanel();
        // With the guardian removed, threat is at its lowest, 1, and no ship items show.
        Data.CurrentStar.Guardian.Remove();
        Show(panel);
        Assert.Equal(1f, panel.ThreatImage.color.r);
        Assert.Empty(Shown<Transform>(panel.ShipsLayoutGroup));

        Frame();
        // Emptying the first twelve slots of the player's fleet leaves no power on either side,
        // which the panel rates 5, the highest.
        for (var i = 0; i < 12; i++)
            Data.Player.Fleet[i] = null;
        Show(panel);
        Assert.Equal(5f, panel.ThreatImage.color.r);
    }

    [Fact]
    public void TutorialPanelStartsOrRepeatsTheTutorialBattle()
    {
        NewGame();
        var panel = Panel<TutorialPanelViewModel>();
        Show(panel);
        Assert.True(On(panel.StartButton) && !On(panel.RepeatButton) && !On(panel.CompletedText));

        // Winning the tutorial battle sets Tutorial.Completed and swaps Start for Repeat plus the
        // completed text.
        panel.StartButtonClicked();
        Finish(true);
        Assert.True(Tutorial.Completed);
        Show(panel);
        Assert.True(!On(panel.StartButton) && On(panel.RepeatButton) && On(panel.CompletedText));
    }

    [Fact]
    public void FittingScreenInstallsAModuleAndASatelliteFromThePickers()
    {
        NewGame();
        var fleet = Data.Player.Fleet;
        var ship = fleet[0];
        // At rank 2 the first two of the three slots are expected to be usable.
        ship.Rank = 2;
        var module = Module(typeof(Attack), 1);
        var satellite = new Satellite(Data.GetSatelliteData("Gun"));
        fleet.Add(satellite);
        fleet.Add(new Satellite(Data.GetSatelliteData("Sentry")));
        var screen = Panel<SelectModulesViewModel>();
        var modules = Panel<ModulePanelViewModel>();
        // Two template entries in each picker; the test reads entries by index.
        modules.ItemsLayoutGroup = List(modules, item => Fill(item.AddComponent<SelectModuleButtonViewModel>()), 2);
        var satellites = Panel<SatellitePanelViewModel>();
        satellites.ItemsLayoutGroup = List(satellites, item => Fill(item.AddComponent<SatelliteViewModel>()), 2);
        screen.ModulesPanel = modules.GetComponent<PanelController>();
        screen.SatellitesPanel = satellites.GetComponent<PanelController>();
        var slots = new List<ModuleButtonViewModel>();
        for (var i = 0; i < 3; i++)
        {
            var index = i;
            // The slot toggles share the screen's ModulesGroup as their toggle group; each
            // forwards on to ModuleToggleSelected with its index and off to
            // ModuleToggleDeselected.
            slots.Add(Fill(Add<ModuleButtonViewModel>(screen.ModulesGroup)));
            slots[i].ToggleButton.group = screen.ModulesGroup;
            slots[i].ToggleButton.onValueChanged.AddListener(on => { if (on) screen.ModuleToggleSelected(index); else screen.ModuleToggleDeselected(); });
        }
        screen.SatelliteButton.ToggleButton.onValueChanged.AddListener(screen.SatelliteToggleClicked);
        modules.OnModuleSelectedEvent.AddListener(screen.SelectModule);
        satellites.OnSatelliteSelectedEvent.AddListener(screen.SelectSatellite);
        Show(screen);
        // Both the screen and the satellite picker must be told the active ship, index 0.
        screen.SetActiveShipIndex(0);
        satellites.SetActiveShipIndex(0);
        Assert.Equal(new[] { true, true, false }, slots.Select(slot => slot.ToggleButton.interactable));

        slots[0].ToggleButton.isOn = true;
        Frame();
        // The second shown entry lists the Attack module with count 1.
        var entry = Shown<SelectModuleButtonViewModel>(modules.ItemsLayoutGroup)[1];
        Assert.Equal("1 " + module.Name, entry.Count.text + " " + entry.Name.text);
        // Choosing it fits the module into slot 0 and moves the selection to slot 1; the next
        // frame shows level 1 on slot 0 and leaves one entry in the picker.
        entry.Button.onClick.Invoke();
        Assert.Same(module, ship.Modules[0]);
        Assert.True(slots[1].ToggleButton.isOn && !slots[0].ToggleButton.isOn);
        Frame();
        Assert.Equal("1", slots[0].Level.text);
        Assert.Single(Shown<Transform>(modules.ItemsLayoutGroup));

        // Turning the satellite toggle on swaps the open picker from modules to satellites.
        screen.SatelliteButton.ToggleButton.isOn = true;
        Assert.True(Visible(satellites) && !Visible(modules));
        Frame();
        // Entries 1 and 2 are the Gun and Sentry satellites: Sentry needs size M and is shown
        // disabled with a warning, while Gun shows its weapon damage and 40 ammo.
        var view = Shown<SatelliteViewModel>(satellites.ItemsLayoutGroup)[1];
        var sentry = Shown<SatelliteViewModel>(satellites.ItemsLayoutGroup)[2];
        Assert.True(view.Button.interactable && !On(view.WarningText) && !On(view.AreaLabel));
        Assert.True(!sentry.Button.interactable && On(sentry.WarningText) && sentry.SizeRequirementsText.text == "M");
        Assert.Equal(satellite.Data.Weapon.Damage + " 40", view.DamageText.text + " " + view.AmmoText.text);
        // Choosing Gun makes it the ship's only satellite.
        view.Button.onClick.Invoke();
        Assert.Same(satellite, ship.SatelliteModules.Single());
    }

    [Fact]
    public void InactiveShipsListHasABlankEntryAndReportsTheSelectedShip()
    {
        NewGame();
        var fleet = Data.Player.Fleet;
        var ship = NewShip("f1s2");
        fleet.Add(ship);
        // The new f1s2 ship goes into the fleet and slot 3 is emptied before the panel opens.
        fleet[3] = null;
        var panel = Panel<InactiveShipsPanelViewModel>();
        panel.ItemsLayoutGroup = List(panel, ShipInfo);
        // The blank entry's sprite, compared by reference below.
        panel.EmptyShip = new Sprite();
        Ship selected = null;
        panel.OnShipSelectedEvent.AddListener(item => selected = item);
        Show(panel);
        Frame();

        var items = Shown<ShipInfoViewModel>(panel.ItemsLayoutGroup);
        // The list shows a blank entry first, with EmptyShip and no name, then the new ship.
        Assert.Equal(new[] { panel.EmptyShip, ship.Sprite }, items.Select(item => item.Icon.sprite));
        Assert.Equal(new[] { "", ship.Name }, items.Select(item => item.NameText.text));
        items[1].Button.onClick.Invoke();
        Assert.Same(ship, selected);
        // Clicking the blank entry reports null as the selected ship.
        items[0].Button.onClick.Invoke();
        Assert.Null(selected);

        // Emptying two more slots changes the list on the next frame without reopening the panel:
        // three named entries, two f1s1 then f1s2, and no blank.
        fleet[1] = fleet[2] = null;
        Frame();
        Assert.Equal(new[] { "f1s1", "f1s1", "f1s2" }.Select(id => NewShip(id).Name), Shown<ShipInfoViewModel>(panel.ItemsLayoutGroup).Select(item => item.NameText.text));
    }

    [Fact]
    public void HangarAndModulePickerListTheSaveRightAfterTheGameStarts()
    {
        NewGame();
        var ship = NewShip("f1s2");
        Data.Player.Fleet.Add(ship);
        Data.Player.Fleet[3] = null;
        var module = Module(typeof(Attack), 1);
        // The reload happens before the panels are built, so they read the saved fleet through the
        // new Game.Manager.
        TestGame.Reload();
        var hangar = Panel<InactiveShipsPanelViewModel>();
        hangar.ItemsLayoutGroup = List(hangar, ShipInfo);
        var modules = Panel<ModulePanelViewModel>();
        modules.ItemsLayoutGroup = List(modules, item => Fill(item.AddComponent<SelectModuleButtonViewModel>()));
        Show(hangar);
        Show(modules);
        Frame();

        // The saved ship and module are each the last entry of their list.
        Assert.Equal(ship.Name, Shown<ShipInfoViewModel>(hangar.ItemsLayoutGroup).Last().NameText.text);
        Assert.Equal(module.Name, Shown<SelectModuleButtonViewModel>(modules.ItemsLayoutGroup).Last().Name.text);
    }

    [Fact]
    public void WorkshopMergesTheChosenModulesIntoOneALevelHigherInPlace()
    {
        NewGame();
        var fleet = Data.Player.Fleet;
        var fitted = Module(typeof(Attack), 1);
        Module(typeof(Attack), 1);
        var other = Module(typeof(Defense), 3);
        // One Attack level 1 is fitted to ship 0, a second waits in the inventory beside a Defense
        // level 3, and money is set to the 10 the merge will cost.
        fleet.InstallModule(fleet[0], fitted);
        Data.Player.Money = 10;
        var workshop = Panel<WorkshopPanelViewModel>();
        var upgrade = Panel<UpgradePanelViewModel>();
        upgrade.ItemsGroup = List(upgrade, item => Fill(item.AddComponent<WorkshopPanelItemViewModel>()));
        upgrade.ResultPanel = Panel<UpgradeResultPanelViewModel>();
        workshop.UpgradePanel = upgrade.GetComponent<PanelController>();
        // Opening Scrap and then Upgrade leaves only the upgrade panel visible.
        workshop.ScrapButtonClicked();
        workshop.UpgradeButtonClicked();
        Assert.True(Visible(upgrade) && !workshop.ScrapPanel.IsVisible);
        Frame();

        var items = Shown<WorkshopPanelItemViewModel>(upgrade.ItemsGroup);
        Assert.Equal(new[] { 1, 1, 3 }.Select(level => Text("$ModuleLevel", level.ToString())), items.Select(item => item.InfoText.text));
        // Exactly one entry shows the in-use icon, for the fitted module.
        Assert.Equal(1, items.Count(item => On(item.InUseIcon)));
        // Selecting both level-1 entries opens the result panel with a level-2 preview, a price of
        // 10 and a warning that a chosen module is in use.
        items[0].ToggleButton.isOn = items[1].ToggleButton.isOn = true;
        var result = upgrade.ResultPanel;
        Assert.True(Visible(result) && result.UpgradeButton.interactable && On(result.InUseWarning));
        Assert.Equal("10", result.PriceText.text);
        Assert.Equal(Text("$ModuleLevel", "2"), result.ResultItem.InfoText.text);

        // The merge takes all 10 credits; the fitted slot now holds one Attack at level 2, and the
        // fleet keeps only it and the Defense.
        result.UpgradeButtonPressed();
        Assert.True(!Visible(result) && Data.Player.Money == 0);
        var merged = fleet[0].Modules.Single();
        Assert.True(merged is Attack && merged.Level == 2);
        Assert.Equal(new[] { merged, other }, fleet.Modules.OrderBy(item => item.Level));
    }

    [Fact]
    public void UpgradeNeedsOneTypeALevelTheStarAllowsAndTheMoney()
    {
        NewGame();
        var result = Panel<UpgradeResultPanelViewModel>();
        Data.Player.Money = 0;
        var third = Module(typeof(Defense), 3);
        result.Open(new[] { third, Module(typeof(Defense), 2) }, false);
        // Merging Defense 3 and 2 costs 10 plus twice a rounded quarter of a level-4 Defense's
        // price, one level above the higher input: for a price of 1000 that is 10 + 2 × 250 = 510.
        var price = 10 + 2 * Mathf.RoundToInt(0.25f * typeof(Defense).CreateInstance(4).Price);
        Assert.Equal(price.ToString(), result.PriceText.text);
        // With no money the out-of-money label shows and the button is disabled; neither module is
        // fitted, so there is no in-use warning.
        Assert.True(On(result.OutOfMoneyLabel) && !result.UpgradeButton.interactable && !On(result.InUseWarning));

        Data.Player.Money = price;
        // Levels 5 and 1 bring up the level-too-high label in place of the price, even with enough
        // money.
        result.Open(new[] { Module(typeof(Defense), 5), Module(typeof(Defense), 1) }, false);
        Assert.True(On(result.LevelTooHighLabel) && !On(result.PriceText) && !result.UpgradeButton.interactable);

        // Two different module types: the panel does not open at all.
        result.Open(new[] { third, Module(typeof(Attack), 3) }, false);
        Assert.False(Visible(result));
    }

    [Fact]
    public void OutOfEnergyDialogOpensForABattleWithoutEnergyAndClosesWhenItReturns()
    {
        NewGame();
        var game = Game.Manager.Instance;
        var dialog = Panel<OutOfEnergyDialogViewModel>();
        dialog.NavigationPanel = Go("Map").AddComponent<MapNavigationPanelViewModel>();
        game.OutOfEnergyDialog = dialog;
        var energy = Data.Player.Energy;
        // Consume is called until it reports false, leaving no energy.
        while (energy.Consume()) { }
        // Starting a battle without energy opens the dialog instead of a combat.
        game.StartBattle(new CombatData(new[] { NewShip("f1s1") }, new[] { NewShip("f1s1") }), () => { });

        Assert.True(Combat.Manager.Instance == null && Visible(dialog));
        // While the dialog is open, the UI canvas takes no raycasts and the navigation panel is
        // hidden.
        Assert.False(dialog.UiCanvasGroup.blocksRaycasts || On(dialog.NavigationPanel));
        // Ad availability is polled every five seconds of real time.
        TestGame.Frames(1, 6);
        // After the poll the timer reads as two two-digit groups, and the ads button stays
        // disabled.
        Assert.Matches(@"^\d\d:\d\d$", dialog.TimerText.text);
        Assert.False(dialog.ShowAdsButton.interactable);

        // Restoring energy closes the dialog on the next frame and gives the UI back.
        energy.Restore();
        Frame();
        Assert.False(Visible(dialog));
        Assert.True(dialog.UiCanvasGroup.blocksRaycasts && On(dialog.NavigationPanel));
    }

    [Fact]
    public void RewardsDialogListsWhatAVictoryBroughtAndOpensOnlyForSomething()
    {
        NewGame();
        var game = Game.Manager.Instance;
        var dialog = Panel<RewardsDialogViewModel>();
        // Each reward line template holds an Image and a Text.
        Action<GameObject> line = item => { Add<Image>(item.transform); Add<Text>(item.transform); };
        dialog.ShipItemsGroup = List(dialog.ShipsPanel, line);
        dialog.ModuleItemsGroup = List(dialog.ModulesPanel, line);
        dialog.ExperienceItemsGroup = List(dialog.ExperiencePanel, line);
        game.RewardsDialog = dialog;
        // With nothing to show, the dialog stays closed.
        RewardsDialogViewModel.Open(new IProduct[0]);
        Assert.False(Visible(dialog));

        var data = new CombatData(new[] { Data.Player.Fleet[0] }, new[] { NewShip("f5s3") });
        var module = new ModuleItem(typeof(Attack).CreateInstance(1));
        var ship = new ShipItem(Data.GetShipData("f1s2"));
        // Research points, a module and a ship are added as special rewards to the battle against
        // one f5s3.
        data.SpecialRewards = new IProduct[] { new ResearchPointsItem(7), module, ship };
        game.StartBattle(data, () => { });
        Finish(true);

        Assert.True(Visible(dialog) && On(dialog.MoneyPanel));
        // The money panel shows the default credits for the current star's level next to the 7
        // research points.
        Assert.Equal(Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level) + " 7", dialog.CreditsText.text + " " + dialog.ResearchText.text);
        Func<Component, string> text = group => Shown<Transform>(group).Single().GetComponentInChildren<Text>().text;
        Assert.Equal(ship.Name, text(dialog.ShipItemsGroup));
        Assert.Equal(module.Name, text(dialog.ModuleItemsGroup));
        // The experience line for ship 0 reads +1000 and its promotion to rank 3.
        Assert.Equal("+1000 Promoted to rank 3!", text(dialog.ExperienceItemsGroup));
        dialog.GetComponent<PanelController>().Close();
        // Closing the dialog gives raycasts back and shows the navigation panel that Panel filled
        // in.
        Assert.True(dialog.UiCanvasGroup.blocksRaycasts && On(dialog.NavigationPanel));
    }

    [Fact]
    public void BattlePanelsSteerTheShipAndSwitchItsSystemsUntilItDies()
    {
        NewGame();
        var game = Game.Manager.Instance;
        var navigation = Panel<NavigationButtonsPanelViewModel>();
        var actions = Panel<ActionButtonsPanelViewModel>();
        // Two push-button templates: the first child becomes the drone button, the rest serve the
        // ship's systems.
        actions.ButtonsGroup = List(actions, item => { item.AddComponent<RawImage>(); item.AddComponent<PushButton>(); }, 2);
        actions.DroneButton = (RectTransform)actions.ButtonsGroup.transform.GetChild(0);
        var drones = actions.DroneButton.GetComponent<PushButton>();
        // Only the drone button is wired here; the system buttons work without test wiring.
        drones.ButtonPressed.AddListener(actions.ActivateDroneBays);
        game.NavigationPanel = navigation;
        game.ActionsPanel = actions;
        game.StartBattle(new CombatData(new[] { NewShip("f2r1"), NewShip("f1s3") }, new[] { NewShip("f1s1") }), () => { });

        var scene = Combat.Manager.Instance.Scene;
        var ship = scene.PlayerShip;
        Assert.True(Visible(navigation) && Visible(actions));
        // Stick straight up (0, 1): after a frame the course is 90 and thrust 0; a short push
        // right (0.25, 0) gives course 0 and thrust 0.5.
        navigation.OnJoystickPressed(new Vector2(0, 1));
        Frame();
        Assert.Equal((90f, 0f), (ship.Controller.Course.Value, ship.Controller.Thrust));
        navigation.OnJoystickPressed(new Vector2(0.25f, 0));
        Frame();
        Assert.Equal((0f, 0.5f), (ship.Controller.Course.Value, ship.Controller.Thrust));

        Func<IShipModel, IEnumerable<Texture>> icons = model => DefaultShipController.GetSystemIndices(model).Select(id => model.Systems[id].ControlButtonIcon.texture);
        // Skipping the drone button, the shown buttons carry the icons of the ship's controllable
        // systems in GetSystemIndices order.
        var buttons = Shown<RawImage>(actions.ButtonsGroup).Skip(1);
        Assert.Equal(icons(ship), buttons.Select(item => item.texture));
        var id = DefaultShipController.GetSystemIndices(ship).First();
        var pointer = new PointerEventData(null);
        // A system is active only while its button is held.
        buttons.First().GetComponent<PushButton>().OnPointerDown(pointer);
        Assert.True(ship.Systems[id].Active);
        buttons.First().GetComponent<PushButton>().OnPointerUp(pointer);
        Assert.False(ship.Systems[id].Active);
        drones.OnPointerDown(pointer);
        Assert.True(ship.Systems.OfType<DroneBay>().Single().Active);

        // Killing the first ship brings on f1s3: the drone button is hidden, and every shown
        // button now matches its systems.
        ship.HitPoints.Get(ship.Life);
        Frame();
        Assert.False(On(actions.DroneButton));
        Assert.Equal(icons(scene.PlayerShip), Shown<RawImage>(actions.ButtonsGroup).Select(item => item.texture));
        // With the last ship gone, both panels close.
        scene.PlayerShip.HitPoints.Get(scene.PlayerShip.Life);
        Frame();
        Assert.False(Visible(navigation) || Visible(actions));
    }

    [Fact]
    public void ActionButtonsOfTheNextShipSwitchOnlyItsOwnSystems()
    {
        NewGame();
        var actions = Panel<ActionButtonsPanelViewModel>();
        actions.ButtonsGroup = List(actions, item => { item.AddComponent<RawImage>(); item.AddComponent<PushButton>(); });
        Game.Manager.Instance.ActionsPanel = actions;
        var first = NewShip("f1s1");
        // The first ship gets a shield and self-destruct and the second only self-destruct, so the
        // buttons must switch from one set of systems to the other.
        first.Modules.Add(new EnergyShield { Level = 1 });
        first.Modules.Add(new SelfDestruct { Level = 1 });
        var second = NewShip("f1s3");
        second.Modules.Add(new SelfDestruct { Level = 1 });
        Game.Manager.Instance.StartBattle(new CombatData(new[] { first, second }, new[] { NewShip("f1s1") }), () => { });
        var scene = Combat.Manager.Instance.Scene;
        // Destroying the first ship makes the second the player ship.
        scene.PlayerShip.HitPoints.Get(scene.PlayerShip.Life);
        Frame();

        var ship = scene.PlayerShip;
        var ids = DefaultShipController.GetSystemIndices(ship).ToList();
        var buttons = Shown<PushButton>(actions.ButtonsGroup);
        // One button per controllable system, and pressing button i activates system ids[i] alone.
        Assert.Equal(ids.Count, buttons.Count);
        for (var i = 0; i < ids.Count; i++)
        {
            buttons[i].OnPointerDown(new PointerEventData(null));
            Assert.Equal(new[] { ids[i] }, Enumerable.Range(0, ship.Systems.Count).Where(id => ship.Systems[id].Active));
            buttons[i].OnPointerUp(new PointerEventData(null));
        }
    }

    [Fact]
    public void Test_ShowsTheMaskAsATextureOnceAtTheNextUpdate()
    {
        NewGame();
        var renderer = Add<Renderer>(null);
        renderer.gameObject.AddComponent<Test>();
        // Sixteen values, true at indices 0, 3, 6, 9, 12 and 15.
        var mask = Enumerable.Range(0, 16).Select(i => i % 3 == 0).ToArray();
        Test.Instance.SetData(mask);
        // SetData only stores the mask; there is no texture until the next update.
        Assert.Null(renderer.material.mainTexture);

        Frame();
        var texture = (Texture2D)renderer.material.mainTexture;
        // The 16 values become a 4 × 4 texture, white for true and fully transparent black for
        // false.
        Assert.Equal((4, 4), (texture.width, texture.height));
        Assert.Equal(mask.Select(on => on ? Color.white : new Color(0, 0, 0, 0)), texture.GetPixels());
        // A later frame with no new data keeps the same texture object.
        Frame();
        Assert.Same(texture, renderer.material.mainTexture);
    }
}
