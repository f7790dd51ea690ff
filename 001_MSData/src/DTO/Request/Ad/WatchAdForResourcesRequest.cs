/*
 * Request with no payload whose constructor sets every routing field, so each new instance targets
 * Ad/WatchAdForResources on the backend with sub code 70.
 */
using System;

namespace MS.Data.DTO.Request.Ad
{
    [Serializable]
    public class WatchAdForResourcesRequest : MsOperationRequest
    {
        public WatchAdForResourcesRequest() 
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.WatchAdForResources;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.WatchAdForResources;
        }
    }
}
