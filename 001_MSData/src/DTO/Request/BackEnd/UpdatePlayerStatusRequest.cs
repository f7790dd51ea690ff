/*
 * Request for the Player/UpdatePlayerStatus route that carries a PlayerStatus and a NewUserId,
 * naming the player either by numeric id or by user id string. Both public constructors chain to
 * the private one for the routing fields, then fill in the payload.
 */
using MS.Data.Entity;
using System;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class UpdatePlayerStatusRequest : MsOperationRequest
    {
        public Int32 PlayerId { get; set; }
        public PlayerStatus PlayerStatus { get; set; }
        public string UserId { get; set; }
        public string NewUserId { get; set; }

        private UpdatePlayerStatusRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.UpdatePlayerStatus;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.UpdatePlayerStatus;
        }

        public UpdatePlayerStatusRequest(Int32 playerId, PlayerStatus playerStatus, string newUserId) : this()
        {
            PlayerId = playerId;
            PlayerStatus = playerStatus;
            NewUserId = newUserId;
            // Each form blanks the identifier it does not use: here UserId becomes an empty
            // string, and in the other constructor PlayerId becomes 0.
            UserId = "";
        }

        public UpdatePlayerStatusRequest(string userId, PlayerStatus playerStatus, string newUserId) : this()
        {
            PlayerId = 0;
            UserId = userId;
            PlayerStatus = playerStatus;
            NewUserId = newUserId;
        }
    }
}
