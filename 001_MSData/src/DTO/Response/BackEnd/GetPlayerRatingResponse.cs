/*
 * Carries the rating table as a list of ShortPlayerInfo entries. Serialize writes the base layout,
 * then the list through the shared list helpers; Deserialize reads them in the same order,
 * replacing the empty default list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response.BackEnd
{
    /// <summary>
    /// The rating table, best first. Layout: the base layout, then the players as a list.
    /// </summary>
    [Serializable]
    public class GetPlayerRatingResponse : MsOperationResponse
    {
        /// <summary>
        /// Empty by default, so a response with no players still serializes as an empty list.
        /// </summary>
        public List<ShortPlayerInfo> Players { get; set; } = new List<ShortPlayerInfo>();

        public GetPlayerRatingResponse()
        {
        }

        public GetPlayerRatingResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                writer.WriteList(Players);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetPlayerRatingResponse Deserialize(byte[] param)
        {
            var r = new GetPlayerRatingResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                // The base fields must be read first, because the list follows them in the buffer.
                r.ReadBase(reader);
                r.Players = reader.ReadList<ShortPlayerInfo>();

                return r;
            }
        }
    }
}
