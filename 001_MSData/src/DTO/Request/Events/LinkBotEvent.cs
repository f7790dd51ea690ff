using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// The match hands the bot at PlayerUniqueIndex to this client to fly.
    /// </summary>
    [Serializable]
    public class LinkBotEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public int BotConfigId { get; set; }
        public int PlaneId { get; set; }

        public LinkBotEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.LinkBotEvent;
        }

        public static LinkBotEvent Deserialize(byte[] param)
        {
            return Deserialize<LinkBotEvent>(param);
        }
    }
}
