/*
 * Sends one player plane id to the Ad/WatchAdForRepair route. The constructor stores the id, then
 * sets the progress operation code, sub code 71, BackEnd destination and route.
 */
using System;

namespace MS.Data.DTO.Request.Ad
{
    [Serializable]
    public class WatchAdForRepairRequest : MsOperationRequest
    {
        public int PlayerPlaneId { get; set; }

        public WatchAdForRepairRequest(int playerPlaneId) 
        {
            PlayerPlaneId = playerPlaneId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.WatchAdForRepair;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.WatchAdForRepair;
        }
    }
}
