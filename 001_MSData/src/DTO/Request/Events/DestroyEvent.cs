/*
 * Gameplay event reporting a downed plane. The parameterless constructor sets only the codes, so
 * the sender fills the indexes, the weapon and the remaining plane counts before serializing.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// PlayerUniqueIndex downed the plane TargetUniqueIndex; the team counts are the planes left.
    /// </summary>
    [Serializable]
    public class DestroyEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public byte TargetUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        /// <summary>
        /// Each team's count is one byte, so it is between 0 and 255.
        /// </summary>
        public byte TeamAPlanes { get; set; }
        public byte TeamBPlanes { get; set; }

        public DestroyEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.DestroyEvent;
        }

        public static DestroyEvent Deserialize(byte[] param)
        {
            return Deserialize<DestroyEvent>(param);
        }
    }
}
