using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Tells the match that this player has loaded; it has no payload.
    /// </summary>
    [Serializable]
    public class PlayerIsReadyEvent : MsOperationRequest
    {

        public PlayerIsReadyEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.PlayerIsReadyEvent;
        }

        public static PlayerIsReadyEvent Deserialize(byte[] param)
        {
            return Deserialize<PlayerIsReadyEvent>(param);
        }
    }
}
