/*
 * Carries the daily goals returned after an ad watch, along with the player data its base response
 * holds. Serialize writes the base layout and the goals into one buffer, and Deserialize reads
 * them back in the same order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response.Ad
{
    /// <summary>
    /// The new daily goals, which replace the old ones. Layout: the base layout, then the goals as a
    /// list.
    /// </summary>
    [Serializable]
    public class WatchAdForDailyGoalsResponse : WwOperationWithPlayerResponse
    {
        /// <summary>
        /// Starts empty, so Serialize can write a list even when no goals were set.
        /// </summary>
        public List<GoalForPlayer> DailyGoals { get; set; } = new List<GoalForPlayer>();

        public WatchAdForDailyGoalsResponse()
        {
        }

        public WatchAdForDailyGoalsResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                writer.WriteList(DailyGoals);

                writer.Flush();
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Uses the parameterless constructor, then fills the base fields before the goals,
        /// matching the write order.
        /// </summary>
        public static WatchAdForDailyGoalsResponse Deserialize(byte[] param)
        {
            var r = new WatchAdForDailyGoalsResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                r.DailyGoals = reader.ReadList<GoalForPlayer>();

                return r;
            }
        }
    }
}
