using System;
using System.Collections.Generic;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A member's ready state changed; GameMode is the leader's choice, null until the leader is
    /// ready.
    /// </summary>
    [Serializable]
    public class PlayerIsReadyToStartMatchEvent : MsOperationRequest
    {
        public string FireteamId { get; set; }
        public List<FireteamMember> FireteamMembers { get; set; } = new List<FireteamMember>();
        public GameMode? GameMode { get; set; }

        public PlayerIsReadyToStartMatchEvent()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.PlayerIsReadyToStartMatch;
        }

        public static PlayerIsReadyToStartMatchEvent Deserialize(byte[] param)
        {
            return Deserialize<PlayerIsReadyToStartMatchEvent>(param);
        }
    }
}
