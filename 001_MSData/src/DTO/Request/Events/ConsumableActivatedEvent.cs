/*
 * Announces during a match that a player activated a consumable. As a gameplay event it sets no
 * destination or endpoint, so EndPoint goes out as a single false presence flag.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class ConsumableActivatedEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public ConsumableType Type { get; set; }

        public ConsumableActivatedEvent(byte playerUniqueIndex, ConsumableType type)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            Type = type;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.ConsumableActivatedEvent;
        }

        public static ConsumableActivatedEvent Deserialize(byte[] param)
        {
            return Deserialize<ConsumableActivatedEvent>(param);
        }
    }
}
