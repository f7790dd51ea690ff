/*
 * Gameplay event naming the bot's index and plane. The constructor sets only the codes, so the
 * sender fills PlayerUniqueIndex (one byte) and PlaneId (four bytes) before serializing.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// The match adds a bot flying the plane PlaneId.
    /// </summary>
    [Serializable]
    public class SpawnBotEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public int PlaneId { get; set; }

        public SpawnBotEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.SpawnBotEvent;
        }

        public static SpawnBotEvent Deserialize(byte[] param)
        {
            return Deserialize<SpawnBotEvent>(param);
        }
    }
}
