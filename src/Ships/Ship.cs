/*
 * Declares the serializable structs that Unity's inspector edits for ship prefabs. Placeholders
 * put a weapon, device, drone bay or satellite on a hull with a level and color. Specification
 * structs hold stats and appearance. MonoBehaviour wrappers attach those specifications to
 * prefabs. ShipData reads these wrappers to build runtime data. Range attributes bound what the
 * inspector offers the author; they do not bound values assigned from code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ships
{
    [Serializable]
    public struct Barrel
    {
        /// <summary>
        /// Barrels are referenced by index from WeaponPlaceHolder.Barrels.
        /// </summary>
        public Vector2 Position;
        public float Rotation;
        public float Offset;
    }

    [Serializable]
    public struct DevicePlaceHolder
    {
        /// <summary>
        /// ShipData passes this level unchanged into DeviceData.
        /// </summary>
        [Range(1, 10)]
        public int DeviceLevel;
        public Vector2 Position;
        public Color Color;
        public DeviceSpecificationWrapper Device;
    }

    [Serializable]
    public struct DeviceSpecification
    {
        [Header("Device")]
        public string DeviceType;
        public float EnergyConsumption;
        public float Power;
        public float Range;
        public float Size;
        public float Cooldown;
        [Header("Appearance")]
        public AudioClip Sound;
        public GameObject EffectPrefab;
        public GameObject ObjectPrefab;
        public Sprite ControlButtonIcon;
    }

	[Serializable]
	public struct DroneBayPlaceHolder
	{
		/// <summary>
		/// This level becomes DroneBaySpecification.Capacity when ShipData builds the bay.
		/// </summary>
		[Range(1, 10)]
		public int Level;
		public Vector2 Position;
		public Color Color;
		public DroneBaySpecificationWrapper DroneBay;
		public ShipSpecificationWrapper Drone;
	}

    [Serializable]
	public struct DroneBaySpecification
    {
        [Header("DroneBay")]
        public float EnergyConsumption;
        public float Range;
        public float ReconstructionTime;
        public float DamageMultiplier;
        public float HitPointsMultiplier;
        /// <summary>
        /// Hidden in the inspector; ShipData fills it from the placeholder level.
        /// </summary>
        [HideInInspector]
        public int Capacity;
        [Header("Appearance")]
        public AudioClip Sound;
        public GameObject EffectPrefab;
        public Sprite ControlButtonIcon;
    }

    /// <summary>
    /// A read-only view of a ship's specification and equipment, with the same shape as ShipData's
    /// fields.
    /// </summary>
    public interface IShipSetup
    {
        ShipSpecification Specification { get; }
        IEnumerable<WeaponData> Weapons { get; }
        IEnumerable<DeviceData> Devices { get; }
        IEnumerable<DroneBayData> DroneBays { get; }
        IEnumerable<SatelliteData> Satellites { get; }
    }

    [Serializable]
    public struct SatelliteSpecification
    {
        [Header("Info")]
        public string Name;
        public Sprite Sprite;
        public int Price;
        public int ThreatLevel;
        public int LevelRequirement;
        public SizeClass SizeRequirement;
        [Header("Class")]
        public string SatelliteType;
        public int Ammo;
        [Header("Model")]
        public GameObject Prefab;
        public float ModelScale;
    }

    [Serializable]
    public struct SatelliteWeaponPlaceHolder
    {
        public Color Color;
        public WeaponSpecificationWrapper Weapon;
    }

    public enum ShipRarity
    {
        Common,
        Rare,
        Boss,
        Special
    }

    [Serializable]
    public struct ShipSpecification
    {
        /// <summary>
        /// Hidden in the inspector; ShipData overwrites it with the prefab's object name.
        /// </summary>
        [HideInInspector]
        public string Id;
        [Header("Classification")]
        public string Name;
        public int Faction;
        public int Price;
        public int Level;
        public Sprite Icon;
        public float IconScale;
        public ShipRarity Rarity;
        [Header("Endurance")]
        public int HitPoints;
        public int Energy;
        public float EnergyRechargeRate;
        [Header("Model")]
        public Sprite Sprite;
        public float ModelScale;
        public float Weight;
        [Header("Engine")]
        [Range(0f, 10f)]
        public float TurnRate;
        [Range(0f, 10f)]
        public float EnginePower;
        public Vector2 EnginePosition;
        public Color EngineColor;
        [Range(0.05f, 1f)]
        public float EngineTrailSize;
        public bool InvisibleTrail;
    }

    public enum SizeClass
    {
        Any,
        S,
        M,
        L
    }

    [Serializable]
    public struct WeaponPlaceHolder
    {
        /// <summary>
        /// Indices into the owning ShipSpecificationWrapper.Barrels array. ShipData looks each one
        /// up, so every index must lie inside that array.
        /// </summary>
        public int[] Barrels;
        /// <summary>
        /// Multiplies Damage and EnergyConsumption in ShipData, so level 2 doubles both.
        /// </summary>
        [Range(1, 10)]
        public int WeaponLevel;
        public Color Color;
        public WeaponSpecificationWrapper Weapon;
    }

    [Serializable]
    public struct WeaponSpecification
    {
        [Header("Weapon")]
        public string WeaponType;
        public float EnergyConsumption;
        public float FireRate;
        public float Spread;
        [Header("Bullet")]
        public string BulletType;
        public float BulletWeight;
        public float BulletSize;
        public Vector2 BulletInitialPosition;
        public float AreaOfEffect;
        public float Damage;
        public float BulletVelocity;
        public float BulletLifeTime;
        public float BulletMaxRange;
        public bool IsRelativeVelocity;
        public int BulletHitPoints;
        [Header("Appearance")]
        public AudioClip FireSound;
        public AudioClip HitSound;
        public GameObject ShotEffectPrefab;
        public GameObject HitEffectPrefab;
        public GameObject BulletPrefab;
        public Sprite ControlButtonIcon;
    }

    public class ShipSpecificationWrapper : MonoBehaviour
    {
        public ShipSpecification ShipSpecification;
        /// <summary>
        /// The arrays start empty, so on a new wrapper with no equipment ShipData's loops run zero
        /// times instead of meeting null.
        /// </summary>
        public Barrel[] Barrels = new Barrel[0];
        public WeaponPlaceHolder[] Weapons = new WeaponPlaceHolder[0];
        public DevicePlaceHolder[] Devices = new DevicePlaceHolder[0];
		public DroneBayPlaceHolder[] DroneBays = new DroneBayPlaceHolder[0];
        public SatelliteSpecificationWrapper[] Satellites = new SatelliteSpecificationWrapper[0];
    }

    public class WeaponSpecificationWrapper : MonoBehaviour
    {
        public WeaponSpecification WeaponSpecification;
    }

    /// <summary>
    /// A satellite prefab carries its own barrels and weapon placeholder. SatelliteData reads the
    /// weapon spec from here with no level scaling.
    /// </summary>
    public class SatelliteSpecificationWrapper : MonoBehaviour
    {
        public SatelliteSpecification SatelliteSpecification;
        public SatelliteWeaponPlaceHolder Weapon;
        public Barrel[] Barrels = new Barrel[0];
    }
}
