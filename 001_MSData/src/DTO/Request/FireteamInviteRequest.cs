using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// UserId invites TargetUserId (both Photon user ids) to its fireteam.
    /// </summary>
    [Serializable]
    public class FireteamInviteRequest : MsOperationRequest
    {
        public string UserId { get; set; }
        public string TargetUserId { get; set; }

        public FireteamInviteRequest()
        {
            OperationCode = MsOperationCode.RuntimeOperation;
            OperationSubCode = WwRuntimeOperationSubCode.FireteamInviteRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
