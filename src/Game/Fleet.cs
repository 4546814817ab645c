/*
 * Keeps the player's owned ships, modules and satellites, plus twelve active slots holding the
 * ships in use, and writes changes back to the player's storage. Ownership lives in hash sets,
 * while installed modules and satellites live in each ship's own lists, so the inactive views are
 * computed by subtracting what active ships carry. The constructor loads from storage and falls
 * back to a default fleet when no ships are saved. The mutators then call SaveShips and/or
 * SaveModules, which also restamp LastUpdateTime so Power recomputes on its next read. Saved
 * installations refer to ships and modules by their position in the saved lists, so both saves
 * must stay in step with the sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Module;
using Game.Storage;
using UnityEngine;

namespace Game
{
    public class Fleet
    {
        /// <summary>
        /// Every module the player owns, installed or not; SaveModules numbers modules by this
        /// set's enumeration order.
        /// </summary>
        private readonly HashSet<IModule> _modules = new HashSet<IModule>();
        private readonly HashSet<Satellite> _satellites = new HashSet<Satellite>();
        /// <summary>
        /// Fixed active slots, where a null entry is an empty slot; only ships seated here have
        /// their installed modules and satellites saved.
        /// </summary>
        private readonly Ship[] _activeShips = new Ship[ActiveShipsCount];
        /// <summary>
        /// Every owned ship; the indexer only lets ships from this set into active slots.
        /// </summary>
        private readonly HashSet<Ship> _ships = new HashSet<Ship>();
        
        private const int ActiveShipsCount = 12;
        private const int MaxModulesCount = 3;
        
        /// <summary>
        /// Cached Power and the LastUpdateTime it was computed for; -1 forces a recomputation on
        /// the next read.
        /// </summary>
        private int _fleetPower;
        private float _fleetPowerLastUpdateTime = -1f;

        public Fleet()
        {
            Load();
        }
        
        /// <summary>
        /// Gets or sets the ship in an active slot from 0 to 11. Setting accepts only an owned ship
        /// or null, refuses a ship already seated in another slot, and does nothing (no save) when
        /// the slot already holds that same ship.
        /// </summary>
        public Ship this[int index]
        {
            get
            {
                if (index < 0 || index >= ActiveShipsCount)
                {
                    throw new IndexOutOfRangeException();
                }

                return _activeShips[index];
            }
            set
            {
                if (index < 0 || index >= ActiveShipsCount)
                {
                    throw new IndexOutOfRangeException();
                }

                if (value != null && !_ships.Contains(value))
                {
                    throw new ArgumentException();
                }

                var old = _activeShips[index];

                if (ReferenceEquals(old, value))
                {
                    return;
                }

                // A ship already active in another slot may not take a second one.
                if (value != null && Array.IndexOf(_activeShips, value) >= 0)
                {
                    throw new ArgumentException();
                }
                
                // The ship leaving the slot loses its installed modules and satellites, which
                // makes them inactive again; the incoming ship keeps whatever its lists already
                // hold.
                if (old != null)
                {
                    old.Modules.Clear();
                    old.SatelliteModules.Clear();
                }
                
                _activeShips[index] = value;
                // Both saves are needed: slot positions are stored with the ships, and per-slot
                // modules and satellites are stored with the modules.
                SaveShips();
                SaveModules();
            }
        }

        public IEnumerable<Ship> ActiveShips
        {
            get { return _activeShips; }
        }

        public Ship ActiveShip
        {
            // First non-empty slot in slot order, or null when every slot is empty.
            get { return _activeShips.FirstOrDefault(item => item != null); }
        }

        public IEnumerable<Ship> Ships
        {
            get { return _ships; }
        }

        public IEnumerable<IModule> Modules
        {
            get { return _modules; }
        }

        public IEnumerable<Satellite> Satellites
        {
            get { return _satellites; }
        }

        /// <summary>
        /// Owned satellites not carried by any active ship, built as a fresh set on each read;
        /// satellites on reserve ships count as inactive.
        /// </summary>
        public IEnumerable<Satellite> InactiveSatellites
        {
            get
            {
                HashSet<Satellite> inactiveSatellites = new HashSet<Satellite>(_satellites);

                foreach (Ship ship in _activeShips.Where(item => item != null))
                {
                    foreach (Satellite satellite in ship.SatelliteModules.Where(item => item != null))
                    {
                        inactiveSatellites.Remove(satellite);
                    }
                }

                return inactiveSatellites;
            }
        }

        /// <summary>
        /// Counts owned modules that no active ship carries, grouped by ModuleComparer, so modules
        /// of the same type and level share one key. Modules sitting on reserve ships count as
        /// inactive. For example, three level-5 Attack modules with one installed give that key a
        /// count of 2; with all three installed the key still appears with 0.
        /// </summary>
        public SortedList<IModule, int> InactiveModules
        {
            get
            {
                HashSet<IModule> inactiveModules = new HashSet<IModule>(_modules);

                foreach (Ship ship in _activeShips.Where(item => item != null))
                {
                    foreach (IModule module in ship.Modules.Where(item => item != null))
                    {
                        inactiveModules.Remove(module);
                    }
                }

                SortedList<IModule, int> list = new SortedList<IModule, int>(new ModuleComparer());
                foreach(IModule module in inactiveModules)
                {
                    int count;
                    // Instances that compare equal land on the same key, so separate copies add up
                    // into one count.
                    list[module] = list.TryGetValue(module, out count) ? count+1 : 1;
                }

                // Gives every owned type-and-level whose copies are all installed a 0 entry, so it
                // still shows in the list.
                foreach (IModule module in _modules)
                {
                    if (!list.ContainsKey(module))
                    {
                        list.Add(module, 0);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Takes ownership of a ship that has no modules, seats it in the first empty active slot
        /// if there is one, runs the achievement checks and records the ship as unlocked. Only ship
        /// data is saved; with all 12 slots full the ship stays in reserve.
        /// </summary>
        public void Add(Ship ship)
        {
            if (ship.Modules.Any())
            {
                throw new ArgumentException();
            }

            _ships.Add(ship);

            int index = Array.IndexOf(_activeShips, null);
            if (index >= 0)
            {
                _activeShips[index] = ship;
            }
            
            CheckForShipAchievements(ship);
            CheckForFleetAchievements();
            
            Storage.Manager.Achievements.UnlockShip(ship.Id);

            SaveShips();
        }

        public void Add(IModule module)
        {
            // Only ownership changes, so the module starts out inactive.
            _modules.Add(module);
            SaveModules();
        }

        public void Add(Satellite satellite)
        {
            _satellites.Add(satellite);
            SaveModules();
        }

        /// <summary>
        /// Drops the ship from ownership and frees its active slot if it had one; its installed
        /// modules are cleared first so they count as inactive again.
        /// </summary>
        public void Remove(Ship ship)
        {
            _ships.Remove(ship);
            ship.Modules.Clear();

            int index = Array.IndexOf(_activeShips, ship);
            if (index >= 0)
            {
                _activeShips[index] = null;
            }
            
            SaveShips();
            SaveModules();
        }

        /// <summary>
        /// Discards the module and takes it off every owned ship, active or reserve.
        /// </summary>
        public void Remove(IModule module)
        {
            _modules.Remove(module);
            foreach (var ship in _ships)
            {
                ship.Modules.Remove(module);
            }
            
            SaveModules();
        }

        /// <summary>
        /// Puts target into the exact list position of source on the first owned ship that has
        /// source installed, and swaps the two in the owned set. A source that is owned but
        /// installed nowhere is not found, and ArgumentException is thrown.
        /// </summary>
        public void Replace(IModule source, IModule target)
        {
            foreach (var ship in _ships)
            {
                if (ship.Modules == null)
                {
                    continue;
                }

                var index = ship.Modules.IndexOf(source);
                if (index >= 0)
                {
                    ship.Modules[index] = target;
                    _modules.Remove(source);
                    _modules.Add(target);
                    SaveModules();
                    return;
                }
            }
            
            throw new ArgumentException("Replace: module not found - " + source);
        }

        /// <summary>
        /// Replaces the ship's whole satellite list with the given satellite. The ship and any
        /// non-null satellite must be owned, or ArgumentException is thrown; a satellite rejected
        /// by IsAllowed is ignored and nothing is saved. Passing null leaves one null entry, which
        /// InactiveSatellites and CalculatePower skip.
        /// </summary>
        public void InstallSatellite(Ship ship, Satellite satellite)
        {
            if (!_ships.Contains(ship) || satellite != null && !_satellites.Contains(satellite))
            {
                throw new ArgumentException();
            }

            if (satellite != null && !satellite.IsAllowed(ship))
            {
                return;
            }
            
            ship.SatelliteModules.Clear();
            ship.SatelliteModules.Add(satellite);

            SaveModules();
        }

        /// <summary>
        /// Installs an owned module, or null to clear a position, on an owned ship. A module
        /// already on any active ship, this one included, is refused, so moving a module needs an
        /// uninstall first.
        /// </summary>
        public void InstallModule(Ship ship, IModule module, int index = -1)
        {
            if (!_ships.Contains(ship) || module != null && !_modules.Contains(module))
            {
                throw new ArgumentException();
            }
            
            if (module != null)
            {
                foreach (var item in _activeShips.Where(item => item != null))
                {
                    if (item.Modules.Contains(module))
                    {
                        throw new ArgumentException("module already installed");
                    }
                }
            }
            
            IList<IModule> list = ship.Modules;
            if (module != null)
            {
                // Any module of the same runtime type on this ship is nulled out, so the new
                // module takes its place rather than stacking with it.
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i] != null && list[i].GetType() == module.GetType())
                    {
                        list[i] = null;
                    }
                }
            }
            
            // A non-negative index targets that exact position: an existing entry is overwritten,
            // and a position past the end is reached by padding with nulls. For example, with 1
            // entry and index 3, two nulls are appended and the module lands at index 3.
            if (index >= 0 && list.Count > index)
            {
                list[index] = module;
            }
            else if (index >= 0)
            {
                while (index > list.Count)
                {
                    list.Add(null);
                }

                list.Add(module);
            }
            else
            {
                // Without an index the module fills the first null gap, such as one left by the
                // type replacement above, or else it is appended.
                index = list.IndexOf(null);
                if (index >= 0)
                {
                    list[index] = module;
                }
                else
                {
                    list.Add(module);
                }
            }
            
            SaveModules();
        }

        public float LastUpdateTime { get; private set; }
        
        public int Power
        {
            get
            {
                // Power is recalculated lazily on first read and after each save, which resets its stamp.
                if (_fleetPowerLastUpdateTime < LastUpdateTime)
                {
                    _fleetPowerLastUpdateTime = LastUpdateTime;
                    // Only active slots count, so reserve ships add nothing to fleet power.
                    _fleetPower = FleetGenerator.CalculatePower(_activeShips);
                }

                return _fleetPower;
            }
        }
        
        private void CheckForShipAchievements(Ship ship)
        {
            if (ship.Data.Ship.Rarity == global::Ships.ShipRarity.Rare)
            {
                Plugins.GooglePlayFacade.Instance.AddAchievement("YOUR_RARE_SHIP_ACHIEVEMENT_ID");
            }
        }

        private void CheckForFleetAchievements()
        {
            // Triggers once owned ships reach the number of active slots, 12, and is called again
            // on every later addition.
            if (_ships.Count >= ActiveShipsCount)
            {
                Plugins.GooglePlayFacade.Instance.AddAchievement("YOUR_FLEET_SIZE_ACHIEVEMENT_ID");
            }
        }

        /// <summary>
        /// Rebuilds the fleet from the player's stored strings. Ships are space-separated
        /// id/experience entries, and ActiveShips holds one index into that list per slot, -1 for
        /// empty. Modules are space-separated serialized modules, and ActiveModules has one
        /// '/'-separated group per slot of space-separated indices into the module list, -1 for a
        /// gap.
        /// </summary>
        private void Load()
        {
            Clear();
            
            LastUpdateTime = Time.time;
            
            var splitter = new[] { ' ' };
            var splitter2 = new[] { '/' };

            var ships = new List<Ship>();

            string[] shipsString = Storage.Manager.Player.Ships.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in shipsString)
            {
                var vars = item.Split(splitter2, StringSplitOptions.RemoveEmptyEntries);
                
                Ship ship = new Ship(Data.GetShipData(vars[0]));
                
                if (vars.Length < 2) // For backward compatibility with old saves
                {
                    ship.Rank = 7;
                }
                else
                {
                    ship.Experience = int.Parse(vars[1]);
                }

                ship.LastSavedExperience = ship.Experience;

                ships.Add(ship);
            }

            // With no saved ships the defaults are built and saved, and stored modules and
            // satellites are not read at all.
            if (ships.Count == 0)
            {
                CreateDefault();
                return;
            }
            
            foreach (var item in ships)
            {
                _ships.Add(item);
            }

            IEnumerable<int> savedIndices = Storage.Manager.Player.ActiveShips.Split(splitter, StringSplitOptions.RemoveEmptyEntries).Select(item => Convert.ToInt32(item));
            int i = 0;
            foreach (var index in savedIndices)
            {
                // Slot i gets the ship at the saved index in stored order, which is the order
                // SaveShips wrote them in.
                _activeShips[i++] = index >= 0 ? ships[index] : null;
            }

            var moduleListWithNulls = Storage.Manager.Player.Modules.Split(splitter, StringSplitOptions.RemoveEmptyEntries).Select(item => item.FromString()).ToList();
            foreach (var item in moduleListWithNulls)
            {
                _modules.Add(item);
            }
            
            // This split keeps empty groups, so group i still lines up with slot i when a slot
            // holds no modules.
            var savedInstalledModulesIndices = Storage.Manager.Player.ActiveModules.Split(splitter2).Select(item => item.Split(splitter, StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt32(id)));
            
            i = 0;
            foreach (var savedInstalledModulesIndex in savedInstalledModulesIndices)
            {
                var ship = _activeShips[i++];

                if (ship == null)
                {
                    continue;
                }

                // Stored module indices beyond the count allowed for the ship's rank are dropped.
                var size = Ship.GetModulesCountByRank(ship.Rank);
                foreach (var moduleIndex in savedInstalledModulesIndex.Take(size))
                {
                    // Indices refer to the stored module order, kept in this list because the
                    // set's own enumeration order need not match it.
                    var module = moduleIndex >= 0 ? moduleListWithNulls[moduleIndex] : null;
                    ship.Modules.Add(module);
                }
            }
            
            // Satellites are cleared here because Clear leaves them alone.
            _satellites.Clear();
            foreach (Satellite satellite in Storage.Manager.Player.Satellites)
            {
                _satellites.Add(satellite);
            }
            
            i = 0;
            // ActiveSatellites yields one sequence per slot, matched to slots by position like the
            // module groups.
            foreach (IEnumerable<Satellite> list in Storage.Manager.Player.ActiveSatellites)
            {
                var ship = _activeShips[i++];

                if (ship == null)
                {
                    continue;
                }

                foreach (Satellite satellite in list)
                {
                    ship.SatelliteModules.Add(satellite);
                }
            }
        }

        /// <summary>
        /// Writes ships in the set's current order and, for each slot, the position of its ship in
        /// that order. For example, owned ship A seated in slot 1 followed by reserve ship B gives
        /// an ActiveShips value of "-1 0" then ten more "-1" entries. It also restamps
        /// LastUpdateTime and drops the Power cache.
        /// </summary>
        public void SaveShips()
        {
            LastUpdateTime = Time.time;
            _fleetPowerLastUpdateTime = -1f;
            
            string shipsString = string.Empty;
            int[] activeShipsIndices = Enumerable.Repeat(-1, ActiveShipsCount).ToArray();
            int shipIndex = 0;
            foreach (var ship in _ships)
            {
                shipsString += ship.Data.Ship.Id + '/' + (int)ship.Experience + ' ';
                // The experience written here counts as saved from now on.
                ship.LastSavedExperience = ship.Experience;
                
                int activeShipIndex = Array.IndexOf(_activeShips, ship);
                if (activeShipIndex >= 0)
                {
                    activeShipsIndices[activeShipIndex] = shipIndex;
                }
                
                ++shipIndex;
            }
            Storage.Manager.Player.Ships = shipsString;
            Storage.Manager.Player.ActiveShips = string.Join(" ", activeShipsIndices.Select(id => id.ToString()).ToArray());
        }

        /// <summary>
        /// Writes owned modules in set order, then one group per active slot of installed module
        /// positions, groups joined by '/'. Twelve slots always give eleven separators, and an
        /// empty slot or one holding only nulls writes an empty group. For example, slot 0 holding
        /// [m2, null] with every other slot empty writes "2 -1" followed by eleven '/'.
        /// </summary>
        private void SaveModules()
        {
            LastUpdateTime = Time.time;
            _fleetPowerLastUpdateTime = -1f;
            
            string modulesString = string.Empty;
            Dictionary<IModule, int> moduleIndices = new Dictionary<IModule, int>();
            int index = 0;
            foreach (var module in _modules)
            {
                modulesString += module.ConvertToStirng() + ' ';
                moduleIndices[module] = index++;
            }
            
            string activeModulesString = string.Empty;
            var first1 = true;
            foreach (var ship in _activeShips)
            {
                if (!first1)
                {
                    activeModulesString += '/';
                }
                first1 = false;

                if (ship != null && ship.Modules.Any(item => item != null))
                {
                    var first = true;
                    foreach (var module in ship.Modules)
                    {
                        if (!first)
                        {
                            activeModulesString += ' ';
                        }
                        first = false;

                        activeModulesString += module != null ? moduleIndices[module] : -1;
                    }                    
                }
            }

            Storage.Manager.Player.Modules = modulesString;
            Storage.Manager.Player.ActiveModules = activeModulesString;

            // Satellites go to storage as collections; empty slots yield an empty sequence so
            // positions stay aligned with the slots.
            Storage.Manager.Player.Satellites = _satellites;
            Storage.Manager.Player.ActiveSatellites = _activeShips.Select(ship => ship != null ? ship.SatelliteModules : Enumerable.Empty<Satellite>());
        }

        /// <summary>
        /// Builds the starter fleet: three ships of data "f1s1" in slots 0 to 2, plus one "f1s2" in
        /// slot 3 in easy mode, then saves it.
        /// </summary>
        private void CreateDefault()
        {
            Clear();

            int i = 0;
            _ships.Add(_activeShips[i++] = new Ship(Data.GetShipData("f1s1")));
            _ships.Add(_activeShips[i++] = new Ship(Data.GetShipData("f1s1")));
            _ships.Add(_activeShips[i++] = new Ship(Data.GetShipData("f1s1")));
            
            if (Storage.Manager.Game.EasyMode)
            {
                _ships.Add(_activeShips[i++] = new Ship(Data.GetShipData("f1s2")));
            }

            SaveShips();
            SaveModules();
        }

        private void Clear()
        {
            _ships.Clear();
            _modules.Clear();

            for (int i = 0; i < _activeShips.Length; i++)
            {
                _activeShips[i] = null;
            }
        }
        
        /// <summary>
        /// Orders by Level, then by runtime type name. Distinct instances with the same type and
        /// level compare as 0, which is what lets InactiveModules count them under one key.
        /// </summary>
        private class ModuleComparer : IComparer<IModule>
        {
            public int Compare(IModule x, IModule y)
            {
                if (ReferenceEquals(x, y))
                {
                    return 0;
                }

                if (x.Level != y.Level)
                {
                    return x.Level - y.Level;
                }

                return string.Compare(x.GetType().Name, y.GetType().Name);
            }
        }
    }
}
