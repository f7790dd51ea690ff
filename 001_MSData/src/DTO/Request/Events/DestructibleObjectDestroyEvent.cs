/*
 * Gameplay event reporting a destroyed building. The constructor sets only the codes, so the
 * sender fills the attacker, the target, the weapon and both remaining-building counts.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// PlayerUniqueIndex destroyed the building TargetUniqueIndex; the team counts are the buildings
    /// left.
    /// </summary>
    [Serializable]
    public class DestructibleObjectDestroyEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public byte TargetUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        /// <summary>
        /// Each team's count is one byte, so it stays between 0 and 255. The base writes these two
        /// ahead of WeaponClass because properties go out in ordinal name order.
        /// </summary>
        public byte TeamABuildings { get; set; }
        public byte TeamBBuildings { get; set; }

        public DestructibleObjectDestroyEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.DestructibleObjectDestroyedEvent;
        }

        public static DestructibleObjectDestroyEvent Deserialize(byte[] param)
        {
            return Deserialize<DestructibleObjectDestroyEvent>(param);
        }
    }
}
