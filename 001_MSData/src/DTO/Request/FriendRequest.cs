using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Asks FriendId for friendship, or answers the mail MessageId (Reject tells which way).
    /// </summary>
    [Serializable]
    public class FriendRequest : MsOperationRequest
    {
        public int MessageId { get; set; }
        public bool Reject { get; set; }
        public int PlayerId { get; set; }
        public int FriendId { get; set; }

        public FriendRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.FriendRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
