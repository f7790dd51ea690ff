/*
 * Request with no payload; the constructor fills in all routing fields, so a new instance can go
 * to SendToBackEnd with nothing else set.
 */
using System;

namespace MS.Data.DTO.Request.Ad
{
    [Serializable]
    public class WatchAdForDailyGoalsRequest : MsOperationRequest
    {
        public WatchAdForDailyGoalsRequest() 
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.WatchAdForDailyGoals;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.WatchAdForDailyGoals;
        }
    }
}
