/*
 * Request with no payload whose constructor sets every routing field: progress operation code,
 * WatchAdForBox sub code 74, BackEnd destination and the Ad/WatchAdForBox route.
 */
using System;

namespace MS.Data.DTO.Request.Ad
{
    [Serializable]
    public class WatchAdForBoxRequest : MsOperationRequest
    {
        public WatchAdForBoxRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.WatchAdForBox;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.WatchAdForBox;
        } 
    }
}
