/*
 * Asks the back end for the current storage version; it has no payload, so only the base's routing
 * and code fields are written.
 */
using System;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class GetCurrentStorageVersionRequest : MsOperationRequest
    {
        public GetCurrentStorageVersionRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetCurrentStorageVersion;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.GetStorageVersion;
        }
    }
}
