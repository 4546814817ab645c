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

/// <summary>The host's list container (a vertical layout group).</summary>
public class Group : LayoutGroup { }

/// <summary>
/// Builds UI the way the host's scene holds it: GameObjects with components, fields pointing at them.
/// </summary>
static class Ui
{
    public static GameObject Go(string name, Component parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    public static T Add<T>(Component parent, string name = null) where T : Component
    {
        return Go(name ?? typeof(T).Name, parent).AddComponent<T>();
    }

    public static RectTransform Rect(Component parent, string name = "Rect")
    {
        return (RectTransform)Go(name, parent).transform;
    }

    /// <summary>A hidden panel with its PanelController; Fill gives each unset UI field a child object.</summary>
    public static T Panel<T>() where T : Component
    {
        var go = Go(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<PanelController>();
        return Fill(go.AddComponent<T>());
    }

    public static T Fill<T>(T target) where T : Component
    {
        foreach (var field in target.GetType().GetFields())
        {
            var type = field.FieldType;
            if (field.GetValue(target) != null || type.IsAbstract && type != typeof(Graphic))
                continue;
            object value = null;
            if (type == typeof(RectTransform))
                value = Rect(target, field.Name);
            else if (type == typeof(RectTransform[]))
                value = new[] { Rect(target, field.Name) };
            else if (type == typeof(Graphic))
                value = Add<Image>(target, field.Name);
            else if (typeof(Component).IsAssignableFrom(type))
                value = Go(field.Name, target).AddComponent(type);
            if (value is ScrollRect scroll)
                scroll.content = Rect(scroll);
            if (value is PanelController panel)
                panel.gameObject.SetActive(false);
            else if (value is MonoBehaviour && type.Namespace == "ViewModel")
                Fill((Component)value);
            if (value != null)
                field.SetValue(target, value);
        }
        return target;
    }

    public static void Open(Component panel) { panel.GetComponent<PanelController>().Open(); }

    public static bool Visible(Component panel) { return panel.GetComponent<PanelController>().IsVisible; }

    /// <summary>A list with count items made by item (the view models clone the last for more).</summary>
    public static Group List(Component parent, Action<GameObject> item, int count = 1)
    {
        var group = Add<Group>(parent);
        for (var i = 0; i < count; i++)
            item(Go("Item", group));
        return group;
    }

    public static List<Transform> Shown(Component group)
    {
        return group.transform.Cast<Transform>().Where(item => item.gameObject.activeSelf).ToList();
    }

    public static void ShipInfo(GameObject item)
    {
        var info = Fill(item.AddComponent<ShipInfoViewModel>());
        info.ModulesGroup = List(info, module => module.AddComponent<Image>());
    }

    /// <summary>Drops the losing side's ship each frame until the battle is over.</summary>
    public static void Finish(bool victory)
    {
        while (Combat.Manager.Instance != null)
        {
            var scene = Combat.Manager.Instance.Scene;
            var ship = victory ? scene.EnemyShip : scene.PlayerShip;
            if (ship != null)
                ship.HitPoints.Get(ship.Life);
            TestGame.Frames(1);
        }
    }

    public static Star FindStar(Func<Star, bool> predicate)
    {
        return Enumerable.Range(0, 60).Select(id => new Star(id)).First(predicate);
    }

    public static string Text(string key, params string[] args) { return LocalizationManager.GetLocalizedString(key, args); }
}

public class ViewModelTests
{
    static Sprite Icon(Transform item) { return item.GetComponentsInChildren<Image>().First(image => image.name == "Icon").sprite; }

    [Fact]
    public void ChallengePanelShowsTheStepAndItsBattlePassesIt()
    {
        TestGame.Start();
        Data.CurrentStar = Ui.FindStar(star => star.Challenge.IsAvailable && star.Challenge.TotalSteps > 1);
        var challenge = Data.CurrentStar.Challenge;
        var panel = Ui.Panel<ChallengePanelViewModel>();
        panel.PlayerShipsGroup = Ui.List(panel, item => Ui.Add<Image>(item.transform, "Icon"));
        panel.EnemyShipsGroup = Ui.List(panel, item => Ui.Add<Image>(item.transform, "Icon"));
        panel.Stars = Ui.List(panel, item => item.AddComponent<Image>(), 5).gameObject.AddComponent<ImagesColorSelector>();
        Ui.Open(panel);

        var step = challenge.CombatData;
        Assert.Equal(step.FirstFleet.Ships.Select(ship => ship.Shape), Ui.Shown(panel.PlayerShipsGroup).Select(Icon));
        Assert.Equal(step.SecondFleet.Ships.Select(ship => ship.Shape), Ui.Shown(panel.EnemyShipsGroup).Select(Icon));
        Assert.Equal(challenge.TotalSteps, Ui.Shown(panel.Stars).Count);
        Assert.True(panel.NotCompletedOnlyControls[0].gameObject.activeSelf);
        Assert.False(panel.CompletedOnlyControls[0].gameObject.activeSelf);

        panel.StartButtonClicked();
        Ui.Finish(true);
        Assert.Equal(1, challenge.CurrentStep);
        panel.GetComponent<PanelController>().Close();
        Ui.Open(panel);
        var lit = Ui.Shown(panel.Stars).Select(star => star.GetComponent<Image>().color.Equals(panel.Stars.EnabledColor));
        Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, challenge.TotalSteps - 1)), lit);
    }

    [Fact]
    public void CompletedChallengeShowsNoFleets()
    {
        TestGame.Start();
        Data.CurrentStar = Ui.FindStar(star => star.Challenge.IsAvailable);
        var challenge = Data.CurrentStar.Challenge;
        while (!challenge.IsCompleted)
            challenge.Passed();
        var panel = Ui.Panel<ChallengePanelViewModel>();
        panel.PlayerShipsGroup = Ui.List(panel, item => Ui.Add<Image>(item.transform, "Icon"), 2);
        panel.EnemyShipsGroup = Ui.List(panel, item => Ui.Add<Image>(item.transform, "Icon"));
        Ui.Open(panel);

        Assert.Empty(Ui.Shown(panel.PlayerShipsGroup).Concat(Ui.Shown(panel.EnemyShipsGroup)));
        Assert.True(panel.CompletedOnlyControls[0].gameObject.activeSelf);
        Assert.False(panel.NotCompletedOnlyControls[0].gameObject.activeSelf);
    }

    [Fact]
    public void EventPanelShowsTheTradeAndClosesWhenItIsDone()
    {
        TestGame.Start();
        Data.CurrentStar = Ui.FindStar(star => star.Event.CheckPlayerItemsAvailability);
        var e = Data.CurrentStar.Event;
        var price = e.PlayerItems.First().Price;
        Data.Player.Money = price - 1;
        var panel = Ui.Panel<EventPanelViewModel>();
        Ui.Open(panel);

        Assert.Equal(e.Description, panel.Description.text);
        Assert.Equal(e.Actions, new[] { panel.ActionText1.text, panel.ActionText2.text });
        Assert.False(panel.ActionButton1.interactable);
        Assert.True(panel.ActionButton2.interactable);
        Assert.False(panel.ActionButton3.gameObject.activeSelf);
        Assert.Equal(price.ToString(), panel.RequiredMoneyText.text);
        Assert.True(panel.NotEnoughMoneyText.gameObject.activeSelf);
        Assert.Equal(e.EventItems.First().Name, panel.EventItemText.text);

        panel.ActionButtonClicked(0);
        Assert.True(Ui.Visible(panel));
        Data.Player.Money = price;
        panel.ActionButtonClicked(0);
        Assert.False(Ui.Visible(panel));
        Assert.Equal(0, Data.Player.Money);
        Assert.Contains(Data.Player.Fleet.Ships, ship => ship.Id == e.EventItems.First().Id);
    }

    [Fact]
    public void GuardianPanelShowsTheFleetAndThreatAndAttackRetreatsOnDefeat()
    {
        TestGame.Start();
        GalaxyMap.Instance.MoveTo(8);
        var guardian = Data.CurrentStar.Guardian;
        var panel = Ui.Panel<GuardianPanelViewModel>();
        panel.ShipsLayoutGroup = Ui.List(panel, Ui.ShipInfo);
        panel.ThreatColors = Enumerable.Range(1, 5).Select(i => new Color(i, 0, 0)).ToArray();
        Ui.Open(panel);

        var items = Ui.Shown(panel.ShipsLayoutGroup).Select(item => item.GetComponent<ShipInfoViewModel>()).ToList();
        Assert.Equal(guardian.Fleet.Select(ship => ship.Icon), items.Select(item => item.Icon.sprite));
        Assert.Equal(guardian.Fleet.Select(ship => ship.Modules.Count(module => module != null)), items.Select(item => Ui.Shown(item.ModulesGroup).Count));
        var level = (int)panel.ThreatImage.color.r;
        Assert.Equal(Ui.Text("$ThreatText", Ui.Text("$ThreatLevel" + level)), panel.ThreatText.text);

        panel.Attack();
        Ui.Finish(false);
        TestGame.Frames(1);
        Assert.Equal(0, Data.CurrentStar.Id);
        GalaxyMap.Instance.MoveTo(8);
        panel.Retreat();
        Assert.Equal(0, Data.CurrentStar.Id);
    }

    [Fact]
    public void ThreatIsLowAgainstADefeatedGuardianAndDeadlyWithNoPowerOnEitherSide()
    {
        TestGame.Start();
        var panel = Ui.Panel<GuardianPanelViewModel>();
        panel.ShipsLayoutGroup = Ui.List(panel, Ui.ShipInfo);
        panel.ThreatColors = Enumerable.Range(1, 5).Select(i => new Color(i, 0, 0)).ToArray();
        Data.CurrentStar.Guardian.Remove();
        Ui.Open(panel);
        Assert.Equal(1f, panel.ThreatImage.color.r);
        Assert.Empty(Ui.Shown(panel.ShipsLayoutGroup));

        panel.GetComponent<PanelController>().Close();
        TestGame.Frames(1);
        for (var i = 0; i < 12; i++)
            Data.Player.Fleet[i] = null;
        Ui.Open(panel);
        Assert.Equal(5f, panel.ThreatImage.color.r);
    }

    [Fact]
    public void TutorialPanelStartsOrRepeatsTheTutorialBattle()
    {
        TestGame.Start();
        var panel = Ui.Panel<TutorialPanelViewModel>();
        Ui.Open(panel);
        Assert.True(panel.StartButton.gameObject.activeSelf);
        Assert.False(panel.RepeatButton.gameObject.activeSelf || panel.CompletedText.gameObject.activeSelf);

        panel.StartButtonClicked();
        Assert.False(Tutorial.Completed);
        Ui.Finish(true);
        Assert.True(Tutorial.Completed);
        panel.GetComponent<PanelController>().Close();
        Ui.Open(panel);
        Assert.False(panel.StartButton.gameObject.activeSelf);
        Assert.True(panel.RepeatButton.gameObject.activeSelf && panel.CompletedText.gameObject.activeSelf);
    }

    static IModule Module(Type type, int level)
    {
        var module = type.CreateInstance(level);
        Data.Player.Fleet.Add(module);
        return module;
    }

    [Fact]
    public void FittingScreenInstallsAModuleAndASatelliteFromThePickers()
    {
        TestGame.Start();
        TestGame.Frames(1);
        var fleet = Data.Player.Fleet;
        var ship = fleet[0];
        ship.Rank = 2;
        var module = Module(typeof(Attack), 1);
        var satellite = new Satellite(Data.GetSatelliteData("Gun"));
        fleet.Add(satellite);
        var screen = Ui.Panel<SelectModulesViewModel>();
        var modules = Ui.Panel<ModulePanelViewModel>();
        modules.ItemsLayoutGroup = Ui.List(modules, item => Ui.Fill(item.AddComponent<SelectModuleButtonViewModel>()), 2);
        var satellites = Ui.Panel<SatellitePanelViewModel>();
        satellites.ItemsLayoutGroup = Ui.List(satellites, item => Ui.Fill(item.AddComponent<SatelliteViewModel>()), 2);
        screen.ModulesPanel = modules.GetComponent<PanelController>();
        screen.SatellitesPanel = satellites.GetComponent<PanelController>();
        var slots = Enumerable.Range(0, 3).Select(i => Ui.Fill(Ui.Add<ModuleButtonViewModel>(screen.ModulesGroup))).ToList();
        foreach (var slot in slots)
        {
            var index = slots.IndexOf(slot);
            slot.ToggleButton.group = screen.ModulesGroup;
            slot.ToggleButton.onValueChanged.AddListener(on => { if (on) screen.ModuleToggleSelected(index); else screen.ModuleToggleDeselected(); });
        }
        screen.SatelliteButton.ToggleButton.onValueChanged.AddListener(screen.SatelliteToggleClicked);
        modules.OnModuleSelectedEvent.AddListener(screen.SelectModule);
        satellites.OnSatelliteSelectedEvent.AddListener(screen.SelectSatellite);
        Ui.Open(screen);
        screen.SetActiveShipIndex(0);
        satellites.SetActiveShipIndex(0);
        Assert.Equal(new[] { true, true, false }, slots.Select(slot => slot.ToggleButton.interactable));

        slots[0].ToggleButton.isOn = true;
        TestGame.Frames(1);
        var entry = Ui.Shown(modules.ItemsLayoutGroup)[1].GetComponent<SelectModuleButtonViewModel>();
        Assert.Equal("1", entry.Count.text);
        Assert.Equal(module.Name, entry.Name.text);
        entry.Button.onClick.Invoke();
        Assert.Same(module, ship.Modules[0]);
        Assert.True(slots[1].ToggleButton.isOn && !slots[0].ToggleButton.isOn);
        TestGame.Frames(1);
        Assert.Equal("1", slots[0].Level.text);
        Assert.Single(Ui.Shown(modules.ItemsLayoutGroup));

        screen.SatelliteButton.ToggleButton.isOn = true;
        Assert.True(Ui.Visible(satellites) && !Ui.Visible(modules));
        TestGame.Frames(1);
        var view = Ui.Shown(satellites.ItemsLayoutGroup)[1].GetComponent<SatelliteViewModel>();
        Assert.True(view.Button.interactable);
        Assert.False(view.WarningText.gameObject.activeSelf);
        Assert.Equal(satellite.Data.Weapon.Damage.ToString(), view.DamageText.text);
        Assert.Equal("40", view.AmmoText.text);
        Assert.False(view.AreaLabel.gameObject.activeSelf);
        view.Button.onClick.Invoke();
        Assert.Same(satellite, ship.SatelliteModules.Single());
        TestGame.Frames(1);
        Assert.Equal("1", screen.SatelliteButton.Level.text);
    }

    [Fact]
    public void SatellitePickerRefusesWhatTheActiveShipCannotCarry()
    {
        TestGame.Start();
        TestGame.Frames(1);
        var fleet = Data.Player.Fleet;
        fleet.Add(new Satellite(Data.GetSatelliteData("Sentry")));
        var panel = Ui.Panel<SatellitePanelViewModel>();
        panel.ItemsLayoutGroup = Ui.List(panel, item => Ui.Fill(item.AddComponent<SatelliteViewModel>()), 2);
        Ui.Open(panel);
        panel.SetActiveShipIndex(0);
        TestGame.Frames(1);
        var view = Ui.Shown(panel.ItemsLayoutGroup)[1].GetComponent<SatelliteViewModel>();
        Assert.False(view.Button.interactable);
        Assert.True(view.WarningText.gameObject.activeSelf);
        Assert.Equal("M", view.SizeRequirementsText.text);
        Assert.True(view.LevelRequirementsPanel.gameObject.activeSelf);
    }

    [Fact]
    public void InactiveShipsListHasABlankEntryAndReportsTheSelectedShip()
    {
        TestGame.Start();
        TestGame.Frames(1);
        var fleet = Data.Player.Fleet;
        var ship = new Ship(Data.GetShipData("f1s2"));
        fleet.Add(ship);
        fleet[3] = null;
        var panel = Ui.Panel<InactiveShipsPanelViewModel>();
        panel.ItemsLayoutGroup = Ui.List(panel, Ui.ShipInfo);
        panel.EmptyShip = new Sprite();
        Ship selected = null;
        panel.OnShipSelectedEvent.AddListener(item => selected = item);
        Ui.Open(panel);
        TestGame.Frames(1);

        var items = Ui.Shown(panel.ItemsLayoutGroup).Select(item => item.GetComponent<ShipInfoViewModel>()).ToList();
        Assert.Equal(2, items.Count);
        Assert.Same(panel.EmptyShip, items[0].Icon.sprite);
        Assert.Equal(new[] { "", ship.Name }, items.Select(item => item.NameText.text));
        Assert.Same(ship.Sprite, items[1].Icon.sprite);
        items[1].Button.onClick.Invoke();
        Assert.Same(ship, selected);
        items[0].Button.onClick.Invoke();
        Assert.Null(selected);

        fleet[1] = fleet[2] = null;
        TestGame.Frames(1);
        Assert.Equal(3, Ui.Shown(panel.ItemsLayoutGroup).Count);
        Assert.DoesNotContain(Ui.Shown(panel.ItemsLayoutGroup), item => item.GetComponent<ShipInfoViewModel>().NameText.text == "");
    }

    [Fact]
    public void WorkshopMergesTheChosenModulesIntoOneALevelHigherInPlace()
    {
        TestGame.Start();
        TestGame.Frames(1);
        var fleet = Data.Player.Fleet;
        var fitted = Module(typeof(Attack), 1);
        Module(typeof(Attack), 1);
        var other = Module(typeof(Defense), 3);
        fleet.InstallModule(fleet[0], fitted);
        Data.Player.Money = 10;
        var workshop = Ui.Panel<WorkshopPanelViewModel>();
        var upgrade = Ui.Panel<UpgradePanelViewModel>();
        upgrade.ItemsGroup = Ui.List(upgrade, item => Ui.Fill(item.AddComponent<WorkshopPanelItemViewModel>()));
        upgrade.ResultPanel = Ui.Panel<UpgradeResultPanelViewModel>();
        workshop.UpgradePanel = upgrade.GetComponent<PanelController>();
        Ui.Open(workshop);
        workshop.ScrapButtonClicked();
        workshop.UpgradeButtonClicked();
        Assert.True(Ui.Visible(upgrade) && !workshop.ScrapPanel.IsVisible);
        TestGame.Frames(1);

        var items = Ui.Shown(upgrade.ItemsGroup).Select(item => item.GetComponent<WorkshopPanelItemViewModel>()).ToList();
        Assert.Equal(new[] { "Level 1", "Level 1", "Level 3" }, items.Select(item => item.InfoText.text));
        Assert.Equal(1, items.Count(item => item.InUseIcon.gameObject.activeSelf));
        items[0].ToggleButton.isOn = true;
        items[1].ToggleButton.isOn = true;
        var result = upgrade.ResultPanel;
        Assert.True(Ui.Visible(result) && result.UpgradeButton.interactable && result.InUseWarning.gameObject.activeSelf);
        Assert.Equal("10", result.PriceText.text);
        Assert.Equal(Ui.Text("$ModuleLevel", "2"), result.ResultItem.InfoText.text);

        result.UpgradeButtonPressed();
        Assert.False(Ui.Visible(result));
        Assert.Equal(0, Data.Player.Money);
        var merged = fleet[0].Modules.Single();
        Assert.True(merged is Attack && merged.Level == 2);
        Assert.Equal(new[] { merged, other }.OrderBy(m => m.Level), fleet.Modules.OrderBy(m => m.Level));
    }

    [Fact]
    public void UpgradeNeedsOneTypeALevelTheStarAllowsAndTheMoney()
    {
        TestGame.Start();
        TestGame.Frames(1);
        var result = Ui.Panel<UpgradeResultPanelViewModel>();
        Data.Player.Money = 0;
        var third = Module(typeof(Defense), 3);
        var second = Module(typeof(Defense), 2);
        result.Open(new[] { third, second }, false);
        var price = 10 + 2 * Mathf.RoundToInt(0.25f * typeof(Defense).CreateInstance(4).Price);
        Assert.Equal(price.ToString(), result.PriceText.text);
        Assert.True(result.OutOfMoneyLabel.gameObject.activeSelf);
        Assert.False(result.UpgradeButton.interactable || result.InUseWarning.gameObject.activeSelf);

        Data.Player.Money = price;
        result.Open(new[] { Module(typeof(Defense), 5), Module(typeof(Defense), 1) }, false);
        Assert.True(result.LevelTooHighLabel.gameObject.activeSelf);
        Assert.False(result.PriceText.gameObject.activeSelf || result.UpgradeButton.interactable);

        result.Open(new[] { third, Module(typeof(Attack), 3) }, false);
        Assert.False(Ui.Visible(result));
    }

    static Ship NewShip(string id) { return new Ship(Data.GetShipData(id)); }

    [Fact]
    public void OutOfEnergyDialogOpensForABattleWithoutEnergyAndClosesWhenItReturns()
    {
        TestGame.Start();
        var dialog = Ui.Panel<OutOfEnergyDialogViewModel>();
        dialog.NavigationPanel = Ui.Go("Map").AddComponent<MapNavigationPanelViewModel>();
        Game.Manager.Instance.OutOfEnergyDialog = dialog;
        var energy = Data.Player.Energy;
        while (energy.Consume()) { }
        Game.Manager.Instance.StartBattle(new CombatData(new[] { NewShip("f1s1") }, new[] { NewShip("f1s1") }), () => { });

        Assert.True(Combat.Manager.Instance == null);
        Assert.True(Ui.Visible(dialog));
        Assert.False(dialog.UiCanvasGroup.blocksRaycasts || dialog.NavigationPanel.gameObject.activeSelf);
        // Ad availability is polled every five seconds of real time.
        TestGame.Frames(1, 6);
        Assert.Matches(@"^\d\d:\d\d$", dialog.TimerText.text);
        Assert.False(dialog.ShowAdsButton.interactable);

        energy.Restore();
        TestGame.Frames(1);
        Assert.False(Ui.Visible(dialog));
        Assert.True(dialog.UiCanvasGroup.blocksRaycasts && dialog.NavigationPanel.gameObject.activeSelf);
    }

    [Fact]
    public void RewardsDialogListsWhatAVictoryBroughtAndOpensOnlyForSomething()
    {
        TestGame.Start();
        var dialog = Ui.Panel<RewardsDialogViewModel>();
        Action<GameObject> line = item => { Ui.Add<Image>(item.transform); Ui.Add<Text>(item.transform); };
        dialog.ShipItemsGroup = Ui.List(dialog.ShipsPanel, line);
        dialog.ModuleItemsGroup = Ui.List(dialog.ModulesPanel, line);
        dialog.ExperienceItemsGroup = Ui.List(dialog.ExperiencePanel, line);
        Game.Manager.Instance.RewardsDialog = dialog;
        RewardsDialogViewModel.Open(new IProduct[0]);
        Assert.False(Ui.Visible(dialog));

        var ship = Data.Player.Fleet[0];
        var data = new CombatData(new[] { ship }, new[] { NewShip("f5s3") });
        var module = new ModuleItem(typeof(Attack).CreateInstance(1));
        var newShip = new ShipItem(Data.GetShipData("f1s2"));
        data.SpecialRewards = new IProduct[] { new ResearchPointsItem(7), module, newShip };
        Game.Manager.Instance.StartBattle(data, () => { });
        Ui.Finish(true);

        Assert.True(Ui.Visible(dialog) && dialog.MoneyPanel.gameObject.activeSelf);
        Assert.Equal(Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level).ToString(), dialog.CreditsText.text);
        Assert.Equal("7", dialog.ResearchText.text);
        Func<Component, string> text = group => Ui.Shown(group).Single().GetComponentInChildren<Text>().text;
        Assert.Equal(newShip.Name, text(dialog.ShipItemsGroup));
        Assert.Equal(module.Name, text(dialog.ModuleItemsGroup));
        Assert.Equal("+1000" + Ui.Text("$ShipPromoted", "3"), text(dialog.ExperienceItemsGroup));
        dialog.GetComponent<PanelController>().Close();
        Assert.True(dialog.UiCanvasGroup.blocksRaycasts && dialog.NavigationPanel.gameObject.activeSelf);
    }

    [Fact]
    public void BattlePanelsSteerTheShipAndSwitchItsSystemsUntilItDies()
    {
        TestGame.Start();
        var navigation = Ui.Panel<NavigationButtonsPanelViewModel>();
        var actions = Ui.Panel<ActionButtonsPanelViewModel>();
        actions.ButtonsGroup = Ui.List(actions, item => { item.AddComponent<RawImage>(); item.AddComponent<PushButton>(); }, 2);
        actions.DroneButton = (RectTransform)actions.ButtonsGroup.transform.GetChild(0);
        var drones = actions.DroneButton.GetComponent<PushButton>();
        drones.ButtonPressed.AddListener(actions.ActivateDroneBays);
        Game.Manager.Instance.NavigationPanel = navigation;
        Game.Manager.Instance.ActionsPanel = actions;
        Game.Manager.Instance.StartBattle(new CombatData(new[] { NewShip("f2r1"), NewShip("f1s3") }, new[] { NewShip("f1s1") }), () => { });

        var scene = Combat.Manager.Instance.Scene;
        var ship = scene.PlayerShip;
        Assert.True(Ui.Visible(navigation) && Ui.Visible(actions));
        navigation.OnJoystickPressed(new Vector2(0, 1));
        TestGame.Frames(1);
        Assert.Equal(90f, ship.Controller.Course);
        Assert.Equal(0f, ship.Controller.Thrust);
        navigation.OnJoystickPressed(new Vector2(0.25f, 0));
        TestGame.Frames(1);
        Assert.Equal(0f, ship.Controller.Course);
        Assert.Equal(0.5f, ship.Controller.Thrust);

        Func<List<Transform>> buttons = () => Ui.Shown(actions.ButtonsGroup).Where(item => item != actions.DroneButton).ToList();
        var ids = DefaultShipController.GetSystemIndices(ship).ToList();
        Assert.Equal(ids.Select(id => ship.Systems[id].ControlButtonIcon.texture), buttons().Select(item => item.GetComponent<RawImage>().texture));
        var pointer = new PointerEventData(null);
        buttons()[0].GetComponent<PushButton>().OnPointerDown(pointer);
        Assert.True(ship.Systems[ids[0]].Active);
        buttons()[0].GetComponent<PushButton>().OnPointerUp(pointer);
        Assert.False(ship.Systems[ids[0]].Active);
        drones.OnPointerDown(pointer);
        Assert.True(ship.Systems.OfType<DroneBay>().Single().Active);

        ship.HitPoints.Get(ship.Life);
        TestGame.Frames(1);
        Assert.NotSame(ship, scene.PlayerShip);
        Assert.False(actions.DroneButton.gameObject.activeSelf);
        Assert.Equal(DefaultShipController.GetSystemIndices(scene.PlayerShip).Count(), buttons().Count);
        scene.PlayerShip.HitPoints.Get(scene.PlayerShip.Life);
        TestGame.Frames(1);
        Assert.False(Ui.Visible(navigation) || Ui.Visible(actions));
    }

    [Fact]
    public void Test_ShowsTheMaskAsATextureOnceAtTheNextUpdate()
    {
        TestGame.Start();
        var go = new GameObject("Test");
        var renderer = go.AddComponent<Renderer>();
        go.AddComponent<Test>();
        Test.Instance.SetData(Enumerable.Range(0, 16).Select(i => i % 3 == 0).ToArray());
        Assert.Null(renderer.material.mainTexture);

        TestGame.Frames(1);
        var texture = (Texture2D)renderer.material.mainTexture;
        Assert.Equal(4, texture.width);
        Assert.Equal(4, texture.height);
        Assert.Equal(Enumerable.Range(0, 16).Select(i => i % 3 == 0 ? Color.white : new Color(0, 0, 0, 0)), texture.GetPixels());
        TestGame.Frames(1);
        Assert.Same(texture, renderer.material.mainTexture);
    }
}
