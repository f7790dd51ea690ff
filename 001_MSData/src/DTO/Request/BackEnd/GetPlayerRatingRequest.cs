/*
 * Asks the back end's player-rating endpoint for a rating; it has no payload, so only the routing
 * fields set here are written.
 */
using System;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class GetPlayerRatingRequest : MsOperationRequest
    {
        public GetPlayerRatingRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetPlayerRatingHttp;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.GetPlayerRating;
        }
    }
}
