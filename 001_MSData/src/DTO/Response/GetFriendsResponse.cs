/*
 * Carries the friend list. After an Int32 count, each friend is written as its Id, then its own
 * serialized bytes behind an Int32 length. Deserialize walks the same sequence and puts the Id
 * back on each entry after ShortPlayerInfo.Deserialize builds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response
{
    /// <summary>
    /// Layout: the base layout, then the friends as an Int32 count and, for each, its Id (which
    /// ShortPlayerInfo does not write) and its length-prefixed bytes.
    /// </summary>
    [Serializable]
    public class GetFriendsResponse : MsOperationResponse
    {
        public List<ShortPlayerInfo> Friends { get; set; } = new List<ShortPlayerInfo>();

        public GetFriendsResponse()
        {
        }

        public GetFriendsResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                // Two friends whose bytes are 30 and 25 long take 4 + (4+4+30) + (4+4+25) = 75
                // bytes after the base layout.
                writer.Write(Friends.Count);
                foreach (ShortPlayerInfo friend in Friends)
                {
                    writer.Write(friend.Id);
                    var bytes = friend.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetFriendsResponse Deserialize(byte[] param)
        {
            var r = new GetFriendsResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var id = reader.ReadInt32();
                    var friend = ShortPlayerInfo.Deserialize(reader.ReadBytes(reader.ReadInt32()));
                    // This is set after deserializing, so the Id written alongside the entry is
                    // the one that counts.
                    friend.Id = id;
                    // Each friend is appended to the list from the field initializer, which starts
                    // empty for a new response.
                    r.Friends.Add(friend);
                }

                return r;
            }
        }
    }
}
