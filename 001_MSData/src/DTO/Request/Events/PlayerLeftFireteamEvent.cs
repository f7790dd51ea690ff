/*
 * Progress-server message with the join event's layout under its own sub code; a receiver tells
 * the two apart by OperationSubCode.
 */
using System;
using System.Collections.Generic;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A player left the fireteam; FireteamMembers are the members now.
    /// </summary>
    [Serializable]
    public class PlayerLeftFireteamEvent : MsOperationRequest
    {
        public string FireteamId { get; set; }
        /// <summary>
        /// The list starts empty on construction; after deserializing it holds whatever list was
        /// written, null included.
        /// </summary>
        public List<FireteamMember> FireteamMembers { get; set; } = new List<FireteamMember>();

        public PlayerLeftFireteamEvent()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.PlayerLeftFireteam;
        }

        public static PlayerLeftFireteamEvent Deserialize(byte[] param)
        {
            return Deserialize<PlayerLeftFireteamEvent>(param);
        }
    }
}
