using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A hit of PlayerUniqueIndex on the plane TargetUniqueIndex. The sender fills the hit; the match
    /// answers with the Damage done and the target's health left in it.
    /// </summary>
    [Serializable]
    public class DamageEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public byte TargetUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        public float Distance { get; set; }
        public ushort Damage { get; set; }
        public bool IsCrit { get; set; }

        public DamageEvent(byte playerUniqueIndex, byte targetUniqueIndex, WeaponClass weaponClass, float distance)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            TargetUniqueIndex = targetUniqueIndex;
            WeaponClass = weaponClass;
            Distance = distance;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.DamageEvent;
        }

        public static DamageEvent Deserialize(byte[] param)
        {
            return Deserialize<DamageEvent>(param);
        }
    }
}
