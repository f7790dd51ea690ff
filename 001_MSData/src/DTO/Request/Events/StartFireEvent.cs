/*
 * Gameplay event that starts a player's fire with the weapon's parameters. The base writes in name
 * order, so the bytes run Destination, EndPoint, FireRate, GunProjectileCone, GunRange,
 * OperationCode, OperationSubCode, PlayerUniqueIndex, ProjectileSpeed, WeaponClass.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StartFireEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        public float FireRate { get; set; }
        public float ProjectileSpeed { get; set; }
        public int GunRange { get; set; }
        /// <summary>
        /// This is one byte, so the cone value is between 0 and 255.
        /// </summary>
        public byte GunProjectileCone { get; set; }

        public StartFireEvent(byte playerUniqueIndex, WeaponClass weaponClass, float fireRate, float projectileSpeed, int gunRange, byte gunProjectileCone)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            WeaponClass = weaponClass;
            FireRate = fireRate;
            ProjectileSpeed = projectileSpeed;
            GunRange = gunRange;
            GunProjectileCone = gunProjectileCone;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StartFireEvent;
        }

        public static StartFireEvent Deserialize(byte[] param)
        {
            return Deserialize<StartFireEvent>(param);
        }
    }
}
