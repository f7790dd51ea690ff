/*
 * Summarizes a player and can build a FireteamMember copy of itself. Its binary form holds
 * nickname, level, user id, rating, status and place, but not Id, so a record read back has Id 0.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class ShortPlayerInfo : SerializableEntity
    {
        public int Id { get; set; }
        public string NickName { get; set; }
        public PlayerStatus Status { get; set; }
        public int Level { get; set; }
        public string CurrentPhotonUserId { get; set; }        
        public int Rating { get; set; }
        public int Place { get; set; }

        /// <summary>
        /// Copies identity and stats into a new FireteamMember with IsReady and IsLeader false.
        /// Place is not copied and stays 0.
        /// </summary>
        public virtual FireteamMember GetFireteamMember()
        {
            return new FireteamMember
            {
                Id = Id,
                CurrentPhotonUserId = CurrentPhotonUserId,
                IsReady = false,
                Level = Level,
                NickName = NickName,
                Rating = Rating,
                Status = Status
            };
        }

        /// <summary>
        /// Because FireteamMember overrides this method, calling Serialize on a fireteam member
        /// through this type still produces the FireteamMember layout.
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
                writer.Write((byte)Status);
                writer.Write(Place);

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Static, so FireteamMember hides it rather than overriding it. Pass only bytes written by
        /// this class's own Serialize. Status is cast from its byte without a range check.
        /// </summary>
        public static ShortPlayerInfo Deserialize(byte[] param)
        {
            var playerInfo = new ShortPlayerInfo();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                playerInfo.NickName = reader.ReadString();
                playerInfo.Level = reader.ReadInt32();
                playerInfo.CurrentPhotonUserId = reader.ReadString();
                playerInfo.Rating = reader.ReadInt32();
                playerInfo.Status = (PlayerStatus)reader.ReadByte();
                playerInfo.Place = reader.ReadInt32();
            }

            return playerInfo;
        }
    }
}
