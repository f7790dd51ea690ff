/*
 * Asks the progress server for a player's friends. The constructor doesn't set PlayerId, so it is
 * sent as zero unless assigned.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class GetFriendsRequest : MsOperationRequest
    {
        public int PlayerId { get; set; }

        public GetFriendsRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetFriendsRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
