/*
 * Encodes a change-name result as bytes and decodes it back, with Deserialize reading fields in
 * exactly the order Serialize writes them. A header comes first: rules, success flag, message,
 * operation code, sub-code and token. Then come a length-prefixed player blob and a count-prefixed
 * list of length-prefixed stat blobs, where zero marks an absent player or an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    [Serializable]
    public class ChangeNameResponse : WwOperationWithPlayerResponse
    {
        public ChangeNameResponse()
        {
        }

        public ChangeNameResponse(MsOperationRequest request, SerializationRules serializationRules, Entity.Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // Any change to the order or width of these writes must be mirrored in
                // Deserialize. BinaryWriter writes each string with a length prefix and throws on
                // null, so Message and Token must be set.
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
                    bw.Write(0);
                }
                // Serialize Stats
                if (Stats != null && Stats.Count() > 0)
                {
                    bw.Write(Stats.Count());
                    for (int i = 0; i < Stats.Count; i++)
                    {
                        // A null entry still writes length 0 so the count stays equal to the list
                        // size, but Deserialize skips zero lengths: [a, null, b] goes out as count
                        // 3 and comes back as two stats.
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

        public static ChangeNameResponse Deserialize(byte[] param)
        {
            var instance = new ChangeNameResponse();
            using (var ms = new MemoryStream(param))
            using (var br = new BinaryReader(ms))
            {
                instance.SerializationRules = (SerializationRules) br.ReadInt16();
                instance.Success = br.ReadBoolean();
                instance.Message = br.ReadString();
                // Read as one byte, so the layout holds only while OperationCode is written as a
                // byte.
                instance.OperationCode = br.ReadByte();
                instance.OperationSubCode = br.ReadInt16();
                instance.Token = br.ReadString();
                var length = br.ReadInt32();
                if (length != 0)
                {
                    instance.SetPlayer(Entity.Player.Deserialize(br.ReadBytes(length)));
                }
                
                // Built before the count is read, so a null list and an empty list on the sending
                // side both return as an empty list, never null.
                instance.Stats = new List<Stat>();
                var statCount = br.ReadInt32();

                if (statCount != 0)
                {
                    for (int i = 0; i < statCount; i++)
                    {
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
