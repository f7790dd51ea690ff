/*
 * Asks the back end's instant-repair endpoint to repair one player plane, named by the id the
 * constructor takes along with all routing fields.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class InstantRepairRequest : MsOperationRequest
    {
        public int PlayerPlaneId { get; set; }

        public InstantRepairRequest(int playerPlaneId)
        {
            PlayerPlaneId = playerPlaneId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.InstantRepair;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.InstantRepair;
        }
    }
}
