using Model;
using UnityEngine;

namespace Ai
{
    /// <summary>
    /// Flies an enemy ship or a drone: turns toward the nearest enemy, closes in (all the way once
    /// either ship is badly hurt), fires its weapons when facing it and keeps its other systems
    /// (satellites, drone bays) on. Devices are left alone.
    /// </summary>
    public class Controller : DefaultShipController
    {
        private const float FireAngle = 20;
        private const float BerserkerPercentage = 0.3f;

        public Controller(ShipModel ship) : base(ship)
        {
            _ship = ship;
        }

        public override void Update(float deltaTime)
        {
            var enemy = (IShipModel)Combat.Manager.Instance.Scene.GetEnemy(_ship);
            var facing = false;
            if (enemy == null)
            {
                Thrust = 0;
            }
            else
            {
                var direction = enemy.Position - _ship.Position;
                var angle = RotationHelpers.Angle(direction);
                Course = angle;
                facing = Mathf.Abs(Mathf.DeltaAngle(_ship.Rotation, angle)) < FireAngle;
                var closeIn = direction.magnitude > 3 * (_ship.Size + enemy.Size) || _berserker.IsTrue(new Context(_ship, enemy));
                Thrust = facing && closeIn ? 1 : 0;
            }

            for (var id = 0; id < _ship.Systems.Count; id++)
            {
                var system = _ship.Systems[id];
                if (!(system is IDevice))
                    SetSystemState(id, enemy != null && (facing || !(system is IWeapon)));
            }
        }

        private readonly ShipModel _ship;
        private readonly ICondition _berserker = new BerserkerCondition(BerserkerPercentage);
    }
}
