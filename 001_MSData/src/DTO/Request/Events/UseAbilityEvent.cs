/*
 * Gameplay event marking an ability use for one player. The payload alone can't tell it from the
 * other one-index events, so a receiver dispatches on OperationSubCode before picking which
 * Deserialize to call.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Has StopAbilityEvent's layout under a sub code of its own.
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
