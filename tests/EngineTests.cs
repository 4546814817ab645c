/*
 * Checks the engine layer the game runs on: loading prefabs into ship data, the MonoBehaviour
 * lifecycle driven by Engine.Update, how Instantiate copies references, and how Resources.LoadAll
 * filters. The lifecycle tests read the callbacks that Recorder appends to one static log. They
 * call Engine.Reset and empty the log with Take before acting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// Logs each lifecycle callback as name.Callback so exact order can be asserted; Inner, Outer
    /// and Clicked give Instantiate an inner reference, an outer reference and an event to copy.
    /// </summary>
    class Recorder : MonoBehaviour
    {
        /// <summary>
        /// Shared by every Recorder across all tests, so stale entries would break the exact-order
        /// asserts unless Take drains it first.
        /// </summary>
        public static List<string> Calls = new List<string>();
        public Recorder Inner;
        public GameObject Outer;
        public UnityEvent Clicked = new UnityEvent();

        void Awake() { Calls.Add(name + ".Awake"); }
        void OnEnable() { Calls.Add(name + ".OnEnable"); }
        void Start() { Calls.Add(name + ".Start"); }
        void Update() { Calls.Add(name + ".Update"); }
        void OnDisable() { Calls.Add(name + ".OnDisable"); }
        void OnDestroy() { Calls.Add(name + ".OnDestroy"); }
    }

    /// <summary>
    /// Copies, then clears, so each assert sees only the calls made since the previous Take.
    /// </summary>
    static List<string> Take()
    {
        var calls = Recorder.Calls.ToList();
        Recorder.Calls.Clear();
        return calls;
    }

    [Fact]
    public void ShipPrefabLoadsIntoShipDataWithLevelledWeaponAndIndexedBarrels()
    {
        var wrapper = Resources.Load<Ships.ShipSpecificationWrapper>("Prefabs/Ships/f1s1");
        var ship = new Ships.ShipData(wrapper);

        var placeholder = wrapper.Weapons[0];
        var prefab = placeholder.Weapon.WeaponSpecification;
        Assert.Same(Resources.Load<Ships.WeaponSpecificationWrapper>("Prefabs/Weapons/Cannon"), placeholder.Weapon);
        // A level above 1 makes the scaling visible; at level 1 the product would equal the prefab
        // value.
        Assert.True(placeholder.WeaponLevel > 1);
        var weapon = ship.Weapons.Single();
        Assert.Equal(prefab.Damage * placeholder.WeaponLevel, weapon.Weapon.Damage);
        Assert.Equal(prefab.EnergyConsumption * placeholder.WeaponLevel, weapon.Weapon.EnergyConsumption);
        // The placeholder's barrels are indices into the wrapper's barrel list, resolved in that
        // order.
        Assert.Equal(placeholder.Barrels.Select(i => wrapper.Barrels[i]), weapon.Barrels);
        Assert.Equal("f1s1", ship.Ship.Id);
    }

    [Fact]
    public void LifecycleFollowsActivationAndTheHostLoop()
    {
        Engine.Reset();
        Take();
        var parent = new GameObject("P");
        parent.AddComponent<Recorder>();
        Assert.Equal(new[] { "P.Awake", "P.OnEnable" }, Take());

        parent.SetActive(false);
        var child = new GameObject("C");
        child.transform.SetParent(parent.transform);
        child.AddComponent<Recorder>();
        Engine.Update(0.1f);
        // Only the parent's OnDisable appears here; the child added under an inactive parent gets
        // no Awake, and the update runs nothing.
        Assert.Equal(new[] { "P.OnDisable" }, Take());

        parent.SetActive(true);
        Assert.Equal(new[] { "P.OnEnable", "C.Awake", "C.OnEnable" }, Take());
        Engine.Update(0.1f);
        // Start runs for every new component before any Update in the same frame, parent before
        // child.
        Assert.Equal(new[] { "P.Start", "C.Start", "P.Update", "C.Update" }, Take());
        child.GetComponent<Recorder>().enabled = false;
        Engine.Update(0.1f);
        Assert.Equal(new[] { "C.OnDisable", "P.Update" }, Take());

        Object.Destroy(parent);
        // The child was already disabled, so it gets no second OnDisable but is still destroyed
        // with its parent.
        Assert.Equal(new[] { "P.OnDisable", "P.OnDestroy", "C.OnDestroy" }, Take());
        // As in Unity, a destroyed object compares equal to null and its components test false.
        Assert.True(parent == null);
        Assert.False(child.GetComponent<Recorder>());
        Engine.Update(0.1f);
        Assert.Empty(Take());
    }

    [Fact]
    public void InstantiatePointsInnerReferencesAtTheClones()
    {
        Engine.Reset();
        var outside = new GameObject("Outside");
        var root = new GameObject("Root");
        var child = new GameObject("Child");
        child.transform.SetParent(root.transform);
        var inner = child.AddComponent<Recorder>();
        var template = root.AddComponent<Recorder>();
        template.Inner = inner;
        template.Outer = outside;
        var clicks = 0;
        template.Clicked.AddListener(() => clicks++);
        Take();

        var clone = Object.Instantiate(template);

        Assert.Equal("Root(Clone)", clone.name);
        var clonedChild = clone.transform.Cast<Transform>().Single();
        // References into the copied hierarchy are pointed at the clones, while Outside lies
        // outside it and is kept as is.
        Assert.Same(clonedChild.GetComponent<Recorder>(), clone.Inner);
        Assert.NotSame(inner, clone.Inner);
        Assert.Same(outside, clone.Outer);
        clone.Clicked.Invoke();
        // Listeners added at runtime are not carried over to the clone's event.
        Assert.Equal(0, clicks);
        Assert.Contains("Child.Awake", Take());
    }

    [Fact]
    public void LoadAllReadsSubfoldersAndOnlyAssetsOfTheType()
    {
        var ships = Resources.LoadAll<Ships.ShipSpecificationWrapper>("Prefabs/Ships").Select(s => s.name).ToList();
        Assert.Contains("f1s1", ships);
        Assert.Contains("target1", ships);
        // Loading from the Prefabs root finds Cannon in a subfolder and filters out the ship
        // prefabs by type.
        var weapons = Resources.LoadAll<Ships.WeaponSpecificationWrapper>("Prefabs/").Select(w => w.name).ToList();
        Assert.Contains("Cannon", weapons);
        Assert.DoesNotContain("f1s1", weapons);
    }
}
