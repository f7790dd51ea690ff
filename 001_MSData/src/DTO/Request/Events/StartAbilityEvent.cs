/*
 * Gameplay event marking an ability start for the player whose index it carries. The index is the
 * last field written, since its name sorts after every base property name.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StartAbilityEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public StartAbilityEvent(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StartAbilityEvent;
        }

        public static StartAbilityEvent Deserialize(byte[] param)
        {
            return Deserialize<StartAbilityEvent>(param);
        }
    }
}
