/*
 * Writes a claim-box-items result to a byte array and rebuilds it from one, the two methods
 * sharing one field order. The header carries the serialization rules as a short, then success,
 * message, operation code, sub-code and token. A player blob preceded by its length follows, then
 * a stat count and each stat's bytes preceded by their own length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    public class ClaimBoxItemsResponse : WwOperationWithPlayerResponse
    {
        
        public ClaimBoxItemsResponse()
        {
        }

        public ClaimBoxItemsResponse(MsOperationRequest request, SerializationRules serializationRules, Entity.Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // Deserialize reads these fields back in this same sequence and with the same
                // widths, so neither side can change alone; a null Message or Token makes
                // BinaryWriter throw.
                bw.Write((short) SerializationRules);
                bw.Write(Success);
                bw.Write(Message);
                bw.Write(OperationCode);
                bw.Write(OperationSubCode);
                bw.Write(Token);
                if (Player != null)
                {
                    var encoded = Player.Serialize(SerializationRules);
                    bw.Write(encoded.Length);
                    bw.Write(encoded, 0, encoded.Length);
                }
                else
                {
                    // Length 0 stands for no player, and Deserialize then leaves the player unset.
                    bw.Write(0);
                }
                // Serialize Stats
                if (Stats != null && Stats.Count() > 0)
                {
                    bw.Write(Stats.Count());
                    for (int i = 0; i < Stats.Count; i++)
                    {
                        // Null stats are kept as zero-length slots so the written count matches
                        // the list. On reading they vanish: a list of three with one null returns
                        // with two entries.
                        if (Stats[i] == null)
                        {
                            bw.Write(0);
                        }
                        else
                        {
                            var stat = Stats[i].Serialize();
                            bw.Write(stat.Length);
                            bw.Write(stat, 0, stat.Length);
                        }
                    }
                }
                else
                {
                    bw.Write(0);
                }

                bw.Flush();
                return ms.ToArray();
            }
        }

        public static ClaimBoxItemsResponse Deserialize(byte[] param)
        {
            var instance = new ClaimBoxItemsResponse();
            using (var ms = new MemoryStream(param))
            using (var br = new BinaryReader(ms))
            {
                instance.SerializationRules = (SerializationRules) br.ReadInt16();
                instance.Success = br.ReadBoolean();
                instance.Message = br.ReadString();
                instance.OperationCode = br.ReadByte();
                instance.OperationSubCode = br.ReadInt16();
                instance.Token = br.ReadString();
                var length = br.ReadInt32();
                if (length != 0)
                {
                    // ReadBytes takes exactly the prefixed length so the stream lands on the stat
                    // count next; a shorter stream yields fewer bytes rather than an error.
                    instance.SetPlayer(Entity.Player.Deserialize(br.ReadBytes(length)));
                }
                
                instance.Stats = new List<Stat>();
                var statCount = br.ReadInt32();

                if (statCount != 0)
                {
                    for (int i = 0; i < statCount; i++)
                    {
                        // Each stat is read as its own length and then its body, so one wrong
                        // length shifts every later read.
                        var statLength = br.ReadInt32();
                        if (statLength != 0)
                        {
                            var ps = br.ReadBytes(statLength);
                            instance.Stats.Add(Stat.Deserialize(ps));
                        }
                    }
                }

                return instance;
            }
        }
    }
}
