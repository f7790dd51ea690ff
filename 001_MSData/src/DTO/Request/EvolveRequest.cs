/*
 * Asks the back end's evolve endpoint to evolve one player plane, named by its id. The constructor
 * sets the id and all the routing.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class EvolveRequest : MsOperationRequest
    {
        public int PlayerPlaneId { get; set; }

        public EvolveRequest(int playerPlaneId)
        {
            PlayerPlaneId = playerPlaneId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.Evolve;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.Evolve;
        }
    }
}
