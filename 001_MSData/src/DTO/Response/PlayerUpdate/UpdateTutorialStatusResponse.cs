/*
 * Converts a tutorial-status update response to and from a flat binary record. Serialize writes
 * the header fields first, then the player as a length-prefixed blob, then a stat count followed
 * by one length-prefixed blob per stat. Deserialize reads the same sequence in the same order, so
 * a change to one side must be mirrored in the other. A zero length or zero count marks an absent
 * player or an empty stat list.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    [Serializable]
    public class UpdateTutorialStatusResponse : WwOperationWithPlayerResponse
    {
        public UpdateTutorialStatusResponse()
        {
        }

        public UpdateTutorialStatusResponse(MsOperationRequest request, SerializationRules serializationRules, Player player)
                : base(request, serializationRules, player)
        {
        }


        /// <summary>
        /// The layout is an Int16 for the rules, a bool for success, the length-prefixed Message
        /// string, the two operation codes, and the length-prefixed Token string, followed by the
        /// player and stats sections.
        /// </summary>
        public override byte[] Serialize()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                var writer = new BinaryWriter(memoryStream);
                writer.Write((short) SerializationRules);
                writer.Write(Success);
                writer.Write(Message);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);
                writer.Write(Token);

                // The player is serialized under this response's own SerializationRules, and a
                // missing player is encoded as a zero Int32 length with no bytes after it.
                if (Player != null)
                {
                    var playerData = Player.Serialize(SerializationRules);
                    writer.Write(playerData.Length);
                    writer.Write(playerData, 0, playerData.Length);
                }
                else
                    writer.Write(0);

                if (Stats != null && Stats.Count > 0)
                {
                    writer.Write(Stats.Count);
                    for (var index = 0; index < Stats.Count; index++)
                    {
                        // A null stat keeps its slot as a zero length, but Deserialize skips zero
                        // lengths, so three stats with the middle one null come back as a list of
                        // two.
                        if (Stats[index] == null)
                        {
                            writer.Write(0);
                            continue;
                        }

                        var serializedData = Stats[index].Serialize();
                        writer.Write(serializedData.Length);
                        writer.Write(serializedData, 0, serializedData.Length);
                    }
                }
                else
                    writer.Write(0);

                writer.Flush();
                return memoryStream.ToArray();
            }
        }


        public static UpdateTutorialStatusResponse Deserialize(byte[] param)
        {
            var res = new UpdateTutorialStatusResponse();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                res.SerializationRules = (SerializationRules) reader.ReadInt16();
                res.Success = reader.ReadBoolean();
                res.Message = reader.ReadString();
                res.OperationCode = reader.ReadByte();
                res.OperationSubCode = reader.ReadInt16();
                res.Token = reader.ReadString();

                // A zero length means no player was sent, and SetPlayer is then not called.
                var pLenght = reader.ReadInt32();
                if (pLenght != 0)
                {
                    byte[] playerData = reader.ReadBytes(pLenght);
                    res.SetPlayer(Player.Deserialize(playerData));
                }
                // Stats is replaced with a new list before reading, so it is empty rather than
                // null when the count is zero.
                res.Stats = new System.Collections.Generic.List<Stat>();
                var statCount = reader.ReadInt32();
                if (statCount != 0)
                {
                    for (int j = 0; j < statCount; j++)
                    {
                        var statLenght = reader.ReadInt32();
                        if (statLenght != 0)
                        {
                            byte[] statInfo = reader.ReadBytes(statLenght);
                            res.Stats.Add(Stat.Deserialize(statInfo));
                        }
                    }
                }

                return res;
            }
        }
    }
}
