/*
 * A subsystem that fires bullets and reports their type and speed.
 */
namespace Model
{
    public interface IWeapon : ISubSystem
    {
        Ships.WeaponData.TypeValue Type { get; }
        bool IsRelativeVelocity { get; }
        /// <summary>The bullets' speed.</summary>
        float Velocity { get; }
    }
}
