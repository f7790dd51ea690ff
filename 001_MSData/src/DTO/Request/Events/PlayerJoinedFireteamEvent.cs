/*
 * Progress-server message whose member list is written as a count followed by each member.
 * Deserializing skips the constructor and the list initializer, so the list read back is exactly
 * what was sent, and a null list comes back null.
 */
using System;
using System.Collections.Generic;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A player joined the fireteam; FireteamMembers are the members now.
    /// </summary>
    [Serializable]
    public class PlayerJoinedFireteamEvent : MsOperationRequest
    {
        public string FireteamId { get; set; }
        public List<FireteamMember> FireteamMembers { get; set; } = new List<FireteamMember>();

        public PlayerJoinedFireteamEvent()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.PlayerJoinedFireteam;
        }

        public static PlayerJoinedFireteamEvent Deserialize(byte[] param)
        {
            return Deserialize<PlayerJoinedFireteamEvent>(param);
        }
    }
}
