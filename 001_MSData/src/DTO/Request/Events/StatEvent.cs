using System;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// An analytics event that the server pushes for the client to send on.
    /// </summary>
    [Serializable]
    public class StatEvent : MsOperationRequest
    {
        public Stat Stat { get; set; }

        public StatEvent()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.SendStat;
        }

        public static StatEvent Deserialize(byte[] param)
        {
            return Deserialize<StatEvent>(param);
        }
    }
}
