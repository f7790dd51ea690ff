/*
 * Adds ready and leader flags to the short player record and gives it its own binary layout. Bytes
 * from its Serialize must be read back with its own Deserialize. Id, Status and Place are left out
 * of that layout.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class FireteamMember : ShortPlayerInfo
    {
        public bool IsReady { get; set; }
        public bool IsLeader { get; set; }

        /// <summary>
        /// Writes nickname, level, user id, rating, then the two flags. A null string property
        /// makes BinaryWriter throw.
        /// </summary>
        public override byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(NickName);
                writer.Write(Level);
                writer.Write(CurrentPhotonUserId);
                writer.Write(Rating);
                writer.Write(IsReady);
                writer.Write(IsLeader);

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the same fields in the same order, so Id, Status and Place keep their default
        /// values.
        /// </summary>
        public static FireteamMember Deserialize(byte[] param)
        {
            var playerInfo = new FireteamMember();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                playerInfo.NickName = reader.ReadString();
                playerInfo.Level = reader.ReadInt32();
                playerInfo.CurrentPhotonUserId = reader.ReadString();
                playerInfo.Rating = reader.ReadInt32();
                playerInfo.IsReady = reader.ReadBoolean();
                playerInfo.IsLeader = reader.ReadBoolean();
            }

            return playerInfo;
        }
    }
}
