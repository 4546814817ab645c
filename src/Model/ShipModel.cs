/*
 * Simulates one ship in battle. The constructor fills hit points and energy, puts a root behaviour
 * at the bottom of the chain and adds systems in a fixed order: weapons, devices, drone bays,
 * satellites. A system's id is its index, so it depends on that order. Each Update runs the
 * controller, then updates behaviours from the top down, dropping ended ones. It then turns and
 * moves the ship by the top behaviour's course and thrust, recharges energy and updates every
 * system. Collisions push the ship, pass damage through each energy shield and take the rest from
 * hit points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model.Collision;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A ship in battle, built from a ship's setup: its systems come from the setup's weapon, device
    /// and satellite type names, and its movement from the top of its behaviour chain.
    /// </summary>
    public class ShipModel : IShipModel
    {
        /// <summary>Degrees per second for each point of the ship's turn rate.</summary>
        private const float TurnSpeed = 60;
        /// <summary>Velocity lost per second, as a fraction: full thrust gives a top speed of EnginePower / (Drag * Weight).</summary>
        private const float Drag = 0.5f;

        public ShipModel(Ships.IShipSetup setup, int side, Vector2 position, float rotation)
        {
            _spec = setup.Specification;
            Side = side;
            Position = position;
            Rotation = rotation;
            HitPoints = new ResourcePoints(_spec.HitPoints);
            Energy = new ResourcePoints(_spec.Energy);
            var root = new RootBehaviour();
            // The root overrides every member that reads Parent, so a null parent is fine. This
            // first Attach runs its Initialize.
            root.Attach(this, null);
            _behaviours.Add(root);

            foreach (var weapon in setup.Weapons)
                _systems.Add(WeaponBase.Create(this, weapon));
            foreach (var data in setup.Devices)
            {
                // The type is found by name in Model and built with (this, data); an unknown name
                // throws.
                var device = (IDevice)Create("Model." + data.Device.DeviceType, data);
                _systems.Add(device);
                // The behaviour joins the chain only if the current top allows it.
                if (device.ShipBehaviour != null)
                    AddBehaviour((ShipBehaviourBase)device.ShipBehaviour);
            }
            foreach (var droneBay in setup.DroneBays)
                _systems.Add(new DroneBay(this, droneBay));
            foreach (var satellite in setup.Satellites)
                _systems.Add((ISubSystem)Create("Model.Satellites." + satellite.Satellite.SatelliteType, satellite));
        }

        public Vector2 Position { get; private set; }

        public float Rotation { get; private set; }

        public Vector2 Velocity { get; set; }

        public float AngularVelocity { get; private set; }

        public float Size { get { return _spec.ModelScale; } }

        public float Weight { get { return _spec.Weight; } }

        public IUnit Owner { get { return this; } }

        public float Life { get { return HitPoints.Value; } }

        public IResourcePoints HitPoints { get; private set; }

        public IResourcePoints Energy { get; private set; }

        public IShipController Controller { get; set; }

        public int Side { get; private set; }

        public IList<ISubSystem> Systems { get { return _systems; } }

        public IEnumerable<IWeapon> Weapons { get { return _systems.OfType<IWeapon>(); } }

        public IEnumerable<IDevice> Devices { get { return _systems.OfType<IDevice>(); } }

        public ICollisionBehaviour CollisionBehaviour { get { return Top.CollisionBehaviour; } }

        /// <summary>
        /// Once hit points reach zero the ship no longer exists.
        /// </summary>
        public bool Exists { get { return Life > 0; } }

        /// <summary>The commands go to the top behaviour, which may hide or change them.</summary>
        public float Thrust
        {
            get { return Top.Thrust; }
            set { Top.Thrust = value; }
        }

        public float? Course
        {
            get { return Top.Course; }
            set { Top.Course = value; }
        }

        public bool AddBehaviour(ShipBehaviourBase behaviour)
        {
            // The current top decides whether anything may be stacked on it.
            if (!Top.CanAddBehaviour)
                return false;
            behaviour.Attach(this, Top);
            _behaviours.Add(behaviour);
            return true;
        }

        public bool CanShoot(int barrelId)
        {
            return true;
        }

        public void OnShoot(int barrelId)
        {
        }

        public void OnImpact(Vector2 impulse)
        {
            // For example, impulse (10,0) on weight 5 adds (2,0) to velocity.
            Velocity += impulse / Weight;
        }

        public void OnCollision(Impact impact)
        {
            OnImpact(impact.impulse);
            // Shields run in system order, each taking from what the previous one let through; 30
            // damage through two paid shields of Power 10 leaves 10.
            foreach (var shield in _systems.OfType<EnergyShieldDevice>())
                impact.damage = shield.Absorb(impact.damage);
            // The clamp keeps hit points from going below zero.
            HitPoints.Get(impact.damage);
        }

        public void Update(float deltaTime)
        {
            // The controller runs first so its commands this step reach the behaviours.
            if (Controller != null)
                Controller.Update(deltaTime);

            // A behaviour that has ended leaves the chain; the one above it takes its parent.
            for (var i = _behaviours.Count - 1; i > 0; i--)
            {
                // The loop stops above index 0, so the root is never updated or removed.
                if (_behaviours[i].UpdateBehaviour(deltaTime))
                    continue;
                _behaviours.RemoveAt(i);
                // After RemoveAt, index i holds the behaviour that was above the removed one, and
                // it takes over that one's parent; in root, A, B with A ended, B attaches to root.
                // Attach does not rerun Initialize.
                if (i < _behaviours.Count)
                    _behaviours[i].Attach(this, _behaviours[i - 1]);
            }

            var course = Top.Course;
            // The turn is capped at TurnRate * 60 * deltaTime degrees; TurnRate 2 over 0.5 s
            // allows up to 60 degrees.
            var rotation = course.HasValue ? Mathf.MoveTowardsAngle(Rotation, course.Value, _spec.TurnRate * TurnSpeed * deltaTime) : Rotation;
            // This is the signed shortest turn made this step, in degrees per second.
            AngularVelocity = Mathf.DeltaAngle(Rotation, rotation) / deltaTime;
            Rotation = rotation;
            // With Thrust 1, EnginePower 10 and Weight 2, acceleration is 5, so speed settles
            // where 5 = 0.5 * v, at v = 10.
            Velocity += (RotationHelpers.Direction(Rotation) * (Top.Thrust * _spec.EnginePower / Weight) - Velocity * Drag) * deltaTime;
            // Position uses the velocity just updated.
            Position += Velocity * deltaTime;

            // A negative Get adds energy, capped at the maximum.
            Energy.Get(-_spec.EnergyRechargeRate * deltaTime);
            // Systems update after movement, so they use this step's position.
            foreach (var system in _systems)
                system.Update(deltaTime);
        }

        /// <summary>
        /// Never empty, since the root is added in the constructor and never removed.
        /// </summary>
        private ShipBehaviourBase Top { get { return _behaviours[_behaviours.Count - 1]; } }

        private object Create(string type, object config)
        {
            return Activator.CreateInstance(Type.GetType(type, true), this, config);
        }

        /// <summary>
        /// The bottom of the chain: it keeps the commands and gives the ship's own collisions.
        /// </summary>
        private class RootBehaviour : ShipBehaviourBase
        {
            public override bool CanAddBehaviour { get { return true; } }

            public override float Thrust { get; set; }

            public override float? Course { get; set; }

            public override ICollisionBehaviour CollisionBehaviour { get { return _collisionBehaviour; } }

            public override void OnBeforeCollision(IUnit other, Vector2 position, float power)
            {
            }

            protected override void Initialize()
            {
                // Created once, on the root's first Attach.
                _collisionBehaviour = new ShipCollisionBehaviourBase(this);
            }

            private ICollisionBehaviour _collisionBehaviour;
        }

        private readonly Ships.ShipSpecification _spec;
        private readonly List<ShipBehaviourBase> _behaviours = new List<ShipBehaviourBase>();
        private readonly List<ISubSystem> _systems = new List<ISubSystem>();
    }
}
