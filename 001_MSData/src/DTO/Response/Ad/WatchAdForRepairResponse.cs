/*
 * Response to an ad watch for repair that adds nothing to its base: it keeps the inherited
 * Serialize, and Deserialize reads only the base layout.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.Ad
{
    /// <summary>
    /// The player with the plane repaired and the watch counted. Layout: the base layout.
    /// </summary>
    [Serializable]
    public class WatchAdForRepairResponse : WwOperationWithPlayerResponse
    {
        public WatchAdForRepairResponse()
        {
        }

        public WatchAdForRepairResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        /// <summary>
        /// Only valid for bytes written by the inherited Serialize; any trailing bytes are left
        /// unread.
        /// </summary>
        public static WatchAdForRepairResponse Deserialize(byte[] param)
        {
            var r = new WatchAdForRepairResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);

                return r;
            }
        }
    }
}
