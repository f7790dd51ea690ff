/*
 * Gameplay event whose constructor takes every field, so one call builds a complete hit report.
 * The base then writes Damage as two bytes and Distance as a four-byte float.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A hit on the building TargetUniqueIndex. The match answers with the building's health left in
    /// Damage.
    /// </summary>
    [Serializable]
    public class DestructibleObjectDamageEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public byte TargetUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        /// <summary>
        /// This is unsigned 16-bit, so it holds 0 to 65535, and a larger amount has to be cast down
        /// to fit the constructor's parameter.
        /// </summary>
        public ushort Damage { get; set; }
        public float Distance { get; set; }

        public DestructibleObjectDamageEvent(byte playerUniqueIndex, byte targetUniqueIndex, WeaponClass weaponClass, ushort damage, float distance)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            TargetUniqueIndex = targetUniqueIndex;
            WeaponClass = weaponClass;
            Damage = damage;
            Distance = distance;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.DestructibleObjectDamageEvent;
        }

        public static DestructibleObjectDamageEvent Deserialize(byte[] param)
        {
            return Deserialize<DestructibleObjectDamageEvent>(param);
        }
    }
}
