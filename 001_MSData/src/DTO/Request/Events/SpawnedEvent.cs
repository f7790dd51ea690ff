/*
 * Announces a plane entering the match as a gameplay event. The constructor takes the index, plane
 * id and level and stamps the operation codes; Deserialize rebuilds the event from bytes through
 * the base's generic reader.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A player's plane entered the match; PlayerPlane, when set, carries the plane with its upgrades.
    /// </summary>
    [Serializable]
    public class SpawnedEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public int PlaneId { get; set; }
        public byte Level { get; set; }
        public PlayerPlane PlayerPlane { get; set; }

        /// <summary>
        /// PlayerPlane is not set here, so it stays null unless it is assigned after construction.
        /// </summary>
        public SpawnedEvent(byte playerUniqueIndex, int planeId, byte level)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            PlaneId = planeId;
            Level = level;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.SpawnedEvent;
        }

        public static SpawnedEvent Deserialize(byte[] param)
        {
            return Deserialize<SpawnedEvent>(param);
        }
    }
}
