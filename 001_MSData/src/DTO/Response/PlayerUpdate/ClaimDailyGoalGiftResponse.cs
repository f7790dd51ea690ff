/*
 * Packs a daily-goal gift claim result into bytes and unpacks it field for field in the same
 * order. The layout is rules as a 16-bit value, success flag, message, operation code, sub-code
 * and token. Then come the player bytes after an Int32 length, and an Int32 stat count with each
 * stat's bytes after its own Int32 length. A zero length or count means nothing follows.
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
    public class ClaimDailyGoalGiftResponse : WwOperationWithPlayerResponse
    {
        public ClaimDailyGoalGiftResponse()
        {
        }

        public ClaimDailyGoalGiftResponse(MsOperationRequest request, SerializationRules serializationRules, Entity.Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // The enum is narrowed to a short here and widened back with ReadInt16, so its
                // values must fit in 16 bits to round-trip.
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
                    // The count is written before the loop and one entry per element follows, so
                    // the reader knows how many length prefixes to expect.
                    bw.Write(Stats.Count());
                    for (int i = 0; i < Stats.Count; i++)
                    {
                        // A null element writes only a zero length; the reader adds nothing for
                        // it, so the decoded list is shorter than the count by the number of
                        // nulls.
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

        public static ClaimDailyGoalGiftResponse Deserialize(byte[] param)
        {
            var instance = new ClaimDailyGoalGiftResponse();
            using (var ms = new MemoryStream(param))
            using (var br = new BinaryReader(ms))
            {
                instance.SerializationRules = (SerializationRules) br.ReadInt16();
                instance.Success = br.ReadBoolean();
                instance.Message = br.ReadString();
                instance.OperationCode = br.ReadByte();
                instance.OperationSubCode = br.ReadInt16();
                instance.Token = br.ReadString();
                // The player length is read even when zero so the stream position stays aligned
                // with the stat count that follows.
                var length = br.ReadInt32();
                if (length != 0)
                {
                    instance.SetPlayer(Entity.Player.Deserialize(br.ReadBytes(length)));
                }
                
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
