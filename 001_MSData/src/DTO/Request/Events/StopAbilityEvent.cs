/*
 * Gameplay event marking an ability stop for one player. Apart from the base fields its whole
 * payload is the one-byte index, so it serializes to the same size as StartAbilityEvent.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StopAbilityEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public StopAbilityEvent(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StopAbilityEvent;
        }

        public static StopAbilityEvent Deserialize(byte[] param)
        {
            return Deserialize<StopAbilityEvent>(param);
        }
    }
}
