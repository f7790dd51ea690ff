/*
 * Gameplay event whose only payload is TimerValue, a four-byte integer the constructor leaves at
 * zero. It has CountdownEvent's layout under its own sub code.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Seconds left in the match.
    /// </summary>
    [Serializable]
    public class RoundTimerEvent : MsOperationRequest
    {
        public int TimerValue { get; set; }

        public RoundTimerEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.RoundTimerEvent;
        }

        public static RoundTimerEvent Deserialize(byte[] param)
        {
            return Deserialize<RoundTimerEvent>(param);
        }
    }
}
