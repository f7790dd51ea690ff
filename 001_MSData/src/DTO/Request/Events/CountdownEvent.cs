/*
 * Gameplay event whose only payload is TimerValue. The constructor leaves it at zero, so the
 * sender sets it before serializing.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Seconds left before the match starts.
    /// </summary>
    [Serializable]
    public class CountdownEvent : MsOperationRequest
    {
        public int TimerValue { get; set; }

        public CountdownEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.CountdownEvent;
        }

        public static CountdownEvent Deserialize(byte[] param)
        {
            return Deserialize<CountdownEvent>(param);
        }
    }
}
