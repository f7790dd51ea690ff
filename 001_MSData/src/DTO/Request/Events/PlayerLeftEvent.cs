/*
 * Reports a player leaving the match as a gameplay event. The constructor only stamps the
 * operation codes, so both fields come from assignment or from Deserialize.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A player left the match, taking PlanesCount planes with it.
    /// </summary>
    [Serializable]
    public class PlayerLeftEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public byte PlanesCount { get; set; }

        public PlayerLeftEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.PlayerLeftEvent;
        }

        /// <summary>
        /// Rebuilds the event from bytes through the request base's generic Deserialize.
        /// </summary>
        public static PlayerLeftEvent Deserialize(byte[] param)
        {
            return Deserialize<PlayerLeftEvent>(param);
        }
    }
}
