/*
 * Carries one integer Prize to the Ad/WatchAdForPrize route. The constructor stores the payload,
 * then sets the progress operation code, sub code 73, BackEnd destination and route.
 */
using System;

namespace MS.Data.DTO.Request.Ad
{
    [Serializable]
    public class WatchAdForPrizeRequest : MsOperationRequest
    {
        public int Prize { get; set; }

        public WatchAdForPrizeRequest(int prize) 
        {
            Prize = prize;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.WatchAdForPrize;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.WatchAdForPrize;
        }
    }
}
