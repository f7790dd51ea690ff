/*
 * Carries the game mode incomes collected for the player, along with the player data its base
 * response holds. Serialize writes the base layout, then the incomes as a list; Deserialize reads
 * them back in that same order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Farm;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response.Farm
{
    /// <summary>
    /// The game mode incomes after the collection. Layout: the base layout, then the incomes as a
    /// list.
    /// </summary>
    [Serializable]
    public class GetGameModeIncomeResponse : WwOperationWithPlayerResponse
    {
        /// <summary>
        /// Starts empty, so a collection with nothing to report still writes an empty list.
        /// </summary>
        public List<GameModeIncome> GameModeIncomes { get; set; } = new List<GameModeIncome>();

        public GetGameModeIncomeResponse()
        {
        }

        public GetGameModeIncomeResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                writer.WriteList(GameModeIncomes);

                writer.Flush();
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Builds the response with the parameterless constructor and fills it from the bytes; the
        /// list read replaces the default one.
        /// </summary>
        public static GetGameModeIncomeResponse Deserialize(byte[] param)
        {
            var r = new GetGameModeIncomeResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                r.GameModeIncomes = reader.ReadList<GameModeIncome>();

                return r;
            }
        }
    }
}
