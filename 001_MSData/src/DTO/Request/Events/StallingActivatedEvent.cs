/*
 * Gameplay event marking stalling as activated for one player. Its one byte of payload, the
 * player's index, is written after the base's routing and code fields.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StallingActivatedEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public StallingActivatedEvent(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StallingActivated;
        }

        public static StallingActivatedEvent Deserialize(byte[] param)
        {
            return Deserialize<StallingActivatedEvent>(param);
        }
    }
}
