/*
 * Construction queues both fleets, may scatter asteroids and puts the first ship of each side in.
 * Each Update then refills dead slots from the queues, checks how the battle ends, moves every
 * unit, resolves touching pairs, and drops units that no longer exist after cleaning up their
 * systems. Combat.Manager calls Update each frame and reads IsOver, Victory, Fought and Destroyed,
 * while Ai.Controller asks GetEnemy for its target.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Model;
using UnityEngine;

namespace Combat
{
    /// <summary>
    /// A battle. Each side (0 the player's, 1 the enemy's) fights with one ship at a time in fleet
    /// order; the next enters when it dies, and the side left without ships loses. Running out of
    /// time is a defeat.
    /// </summary>
    public class Scene
    {
        private const int AsteroidCount = 5;

        public Scene(CombatData data)
        {
            _data = data;
            // The queues copy the fleets' ships, so dequeuing here leaves the CombatData fleets
            // unchanged.
            _fleets = new[] { new Queue<Ship>(data.FirstFleet.Ships), new Queue<Ship>(data.SecondFleet.Ships) };
            // Asteroids start within x -20..20 and y -15..15, with velocity components in
            // -0.5..0.5 and size 1 to 3.
            if (data.EnableAsteroids)
                for (var i = 0; i < AsteroidCount; i++)
                    _units.Add(new Asteroid(new Vector2(Random.value * 40 - 20, Random.value * 30 - 15), new Vector2(Random.value - 0.5f, Random.value - 0.5f), 1 + 2 * Random.value));
            // Filling both slots here means PlayerShip and EnemyShip are set before the first
            // Update unless a fleet is empty.
            EnterShips();
        }

        /// <summary>
        /// This may still be a dead ship until the next Update replaces it, and it is null once the
        /// side has no ships left.
        /// </summary>
        public IShipModel PlayerShip { get { return _ships[0]; } }

        public IShipModel EnemyShip { get { return _ships[1]; } }

        /// <summary>Ships, drones, bullets and asteroids.</summary>
        public IEnumerable<ICombatUnit> Units { get { return _units; } }

        /// <summary>The player's ships that have entered the battle.</summary>
        public IList<Ship> Fought { get { return _fought; } }

        /// <summary>The enemy's ships destroyed.</summary>
        public IList<Ship> Destroyed { get { return _destroyed; } }

        public float ElapsedTime { get; private set; }

        public bool IsOver { get; private set; }

        public bool Victory { get; private set; }

        public void Add(ICombatUnit unit)
        {
            _units.Add(unit);
        }

        /// <summary>The nearest living ship of the other side, or null.</summary>
        public IUnit GetEnemy(IUnit unit)
        {
            // The unit must be an ICombatUnit, or the cast throws.
            var side = ((ICombatUnit)unit).Side;
            // Because OrderBy is stable, equally distant ships keep their list order.
            return _units.OfType<IShipModel>().Where(ship => ship.Side != side && ship.Life > 0)
                .OrderBy(ship => (ship.Position - unit.Position).magnitude).FirstOrDefault();
        }

        public void Update(float deltaTime)
        {
            // Later calls do nothing once the battle is over, so the result stays fixed.
            if (IsOver)
                return;

            ElapsedTime += deltaTime;
            EnterShips();
            // Defeat is checked before victory, so a frame where both sides run out counts as a
            // loss; with TimeLimit 0 only a lost fleet ends the battle.
            if (_ships[0] == null || (_data.TimeLimit > 0 && ElapsedTime >= _data.TimeLimit))
            {
                IsOver = true;
                return;
            }
            if (_ships[1] == null)
            {
                IsOver = Victory = true;
                return;
            }

            // The loop rereads Count, so units appended through Add during this loop are updated
            // this frame too.
            for (var i = 0; i < _units.Count; i++)
                _units[i].Update(deltaTime);
            Collide(deltaTime);

            // ToList snapshots the dead units so removing them does not disturb the enumeration.
            foreach (var unit in _units.Where(item => !item.Exists).ToList())
            {
                _units.Remove(unit);
                var ship = unit as IShipModel;
                if (ship != null)
                    foreach (var system in ship.Systems)
                        system.Cleanup();
            }
        }

        /// <summary>
        /// Touching units meet: rigid ones (ships, asteroids) when each can interact with the other,
        /// a bullet when it can interact with its target. Each side that can interact processes the
        /// meeting.
        /// </summary>
        private void Collide(float deltaTime)
        {
            for (var i = 0; i < _units.Count; i++)
            {
                // Starting j after i checks each unordered pair exactly once.
                for (var j = i + 1; j < _units.Count; j++)
                {
                    var first = _units[i];
                    var second = _units[j];
                    // Size acts as a diameter, so units of size 2 and 4 touch when their centres
                    // are at most 3 apart.
                    if (!first.Exists || !second.Exists || (first.Position - second.Position).magnitude > (first.Size + second.Size) / 2)
                        continue;
                    var firstBehaviour = first.CollisionBehaviour;
                    var secondBehaviour = second.CollisionBehaviour;
                    var firstCan = firstBehaviour.Enabled && firstBehaviour.CanInteract(second);
                    var secondCan = secondBehaviour.Enabled && secondBehaviour.CanInteract(first);
                    // Two rigid units both need to be able to interact, while a pair with a
                    // non-rigid unit needs only one side.
                    if (firstBehaviour.IsRigid && secondBehaviour.IsRigid ? !firstCan || !secondCan : !firstCan && !secondCan)
                        continue;

                    // Each Process writes its own impact and the other's by ref, so both calls add
                    // to the same two impacts.
                    var firstImpact = new Model.Collision.Impact();
                    var secondImpact = new Model.Collision.Impact();
                    if (firstCan)
                        firstBehaviour.Process(second, deltaTime, ref firstImpact, ref secondImpact);
                    if (secondCan)
                        secondBehaviour.Process(first, deltaTime, ref secondImpact, ref firstImpact);
                    // Both units receive their impact, filled by whichever Process calls ran.
                    first.OnCollision(firstImpact);
                    second.OnCollision(secondImpact);
                }
            }
        }

        private void EnterShips()
        {
            for (var side = 0; side < 2; side++)
            {
                if (_ships[side] != null && _ships[side].Life > 0)
                    continue;
                // Only enemy deaths are recorded; a null slot means the fleet ran out earlier, so
                // no ship is added twice.
                if (_ships[side] != null && side == 1)
                    _destroyed.Add(_current[side]);
                _ships[side] = null;
                if (_fleets[side].Count == 0)
                    continue;

                var ship = _fleets[side].Dequeue();
                // The player starts at x -10 facing 0, and the enemy at x 10 facing 180.
                var model = new ShipModel(ship, side, new Vector2(side == 0 ? -10 : 10, 0), side == 0 ? 0 : 180);
                _units.Add(model);
                _ships[side] = model;
                _current[side] = ship;
                if (side == 0)
                {
                    // The battle panels open on the player's ship only when the host scene
                    // provides them.
                    model.Controller = new DefaultShipController(model);
                    _fought.Add(ship);
                    var ui = Game.Manager.Instance;
                    if (ui != null && ui.NavigationPanel != null)
                        ViewModel.NavigationButtonsPanelViewModel.Open(model);
                    if (ui != null && ui.ActionsPanel != null)
                        ViewModel.ActionButtonsPanelViewModel.Open(model);
                }
                else
                {
                    model.Controller = new Ai.Controller(model);
                }

                string message;
                // A ship's message shows on entry only when one was registered and a Console
                // exists.
                if (_data.MessageBoxes.TryGetValue(ship, out message) && Console.Instance != null)
                    Console.Instance.Message(message);
            }
        }

        private readonly CombatData _data;
        private readonly Queue<Ship>[] _fleets;
        /// <summary>
        /// Index 0 is the player's side and 1 the enemy's, in both arrays.
        /// </summary>
        private readonly IShipModel[] _ships = new IShipModel[2];
        /// <summary>
        /// This keeps the fleet Ship behind each current model so it can go into Destroyed after it
        /// dies.
        /// </summary>
        private readonly Ship[] _current = new Ship[2];
        private readonly List<ICombatUnit> _units = new List<ICombatUnit>();
        private readonly List<Ship> _fought = new List<Ship>();
        private readonly List<Ship> _destroyed = new List<Ship>();
    }
}
