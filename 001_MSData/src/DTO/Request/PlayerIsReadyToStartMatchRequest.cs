using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Marks UserId ready in its fireteam. Only the leader sends a GameMode; the fireteam then gets a PlayerIsReadyToStartMatchEvent.
    /// </summary>
    [Serializable]
    public class PlayerIsReadyToStartMatchRequest : MsOperationRequest
    {
        public string UserId { get; set; }
        public GameMode? GameMode { get; set; }

        public PlayerIsReadyToStartMatchRequest()
        {
            OperationCode = MsOperationCode.RuntimeOperation;
            OperationSubCode = WwRuntimeOperationSubCode.PlayerIsReadyToStartMatch;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
