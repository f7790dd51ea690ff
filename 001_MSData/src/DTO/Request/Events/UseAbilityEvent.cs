using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Shares sub code 106 and its layout with StopAbilityEvent, so either reads the other's bytes.
    /// </summary>
    [Serializable]
    public class UseAbilityEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public UseAbilityEvent(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.UseAbilityEvent;
        }

        public static UseAbilityEvent Deserialize(byte[] param)
        {
            return Deserialize<UseAbilityEvent>(param);
        }
    }
}
