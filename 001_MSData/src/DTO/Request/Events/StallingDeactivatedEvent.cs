/*
 * Gameplay event marking stalling as deactivated for one player. It has the activated event's
 * fields, so only OperationSubCode in the bytes tells the two apart.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StallingDeactivatedEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public StallingDeactivatedEvent(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StallingDeactivated;
        }

        public static StallingDeactivatedEvent Deserialize(byte[] param)
        {
            return Deserialize<StallingDeactivatedEvent>(param);
        }
    }
}
