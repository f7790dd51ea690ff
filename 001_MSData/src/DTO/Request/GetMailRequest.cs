/*
 * Asks the progress server for a player's mail; PlayerId stays zero unless the sender assigns it
 * after construction.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class GetMailRequest : MsOperationRequest
    {
        public int PlayerId { get; set; }

        public GetMailRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetMailRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
