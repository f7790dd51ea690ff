using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// The match's state, sent to its players whenever it changes.
    /// </summary>
    [Serializable]
    public class RoomDataEvent : MsOperationRequest
    {
        public GameParameters GameParameters { get; set; }

        public RoomDataEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.GetGameDataEvent;
        }

        public static RoomDataEvent Deserialize(byte[] param)
        {
            return Deserialize<RoomDataEvent>(param);
        }
    }
}
