/*
 * A body that can carry weapons, with a check and notice per barrel shot.
 */
namespace Model
{
    public interface IWeaponPlatform : IPhysicalBody
    {
        bool CanShoot(int barrelId);
        void OnShoot(int barrelId);
    }
}
