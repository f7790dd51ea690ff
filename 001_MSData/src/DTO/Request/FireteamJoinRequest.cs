/*
 * Runtime request to join a fireteam, routed to the progress server with no endpoint. The
 * fireteam's Guid goes out as its 16 bytes, and the sender fills both fields after construction.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class FireteamJoinRequest : MsOperationRequest
    {
        public Guid FireteamId { get; set; }
        public ShortPlayerInfo PlayerInfo { get; set; }

        public FireteamJoinRequest()
        {
            OperationCode = MsOperationCode.RuntimeOperation;
            OperationSubCode = WwRuntimeOperationSubCode.FireteamJoinRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
