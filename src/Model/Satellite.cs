/*
 * Declares plain per-barrel and per-object state structs, and a satellite interface that adds
 * indexed access to object data.
 */
using Ships;
using UnityEngine;

namespace Model
{
	public struct BarrelData
	{
		public Vector2 position;
		public float rotation;
		public float timeFromLastShot;
	}

	public struct GameObjectData
	{
		public Vector2 Position;
		public float Rotation;
		public float Size;
		public float Life;
	}

    public interface ISatellite: IPhysicalBody, ISubSystem, IWeaponPlatform
    {
        GameObjectData GetObjectData(int index);
    }
}
