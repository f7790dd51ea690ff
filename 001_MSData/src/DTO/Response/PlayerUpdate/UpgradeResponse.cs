/*
 * Carries the result of an upgrade operation, which includes an optional receipt, the upgrade's
 * numeric id, the updated player and its stats, and converts it to and from a binary record.
 * Serialize and Deserialize walk the same field sequence: the header, the receipt blob, Token,
 * UpgradeId, the player blob, and then the stat list. Each optional blob is preceded by an Int32
 * length, with zero standing for absent. Nothing in the record names its fields, so the two
 * methods must stay in lockstep.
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
    public class UpgradeResponse : WwOperationWithPlayerResponse
    {
        public Receipt Receipt { get; set; }
        public int UpgradeId { get; set; }

        public UpgradeResponse()
        {
        }

        public UpgradeResponse(MsOperationRequest request, SerializationRules serializationRules, Player player)
                : base(request, serializationRules, player)
        {
        }


        /// <summary>
        /// Unlike the tutorial response, the receipt section sits between OperationSubCode and
        /// Token, and UpgradeId follows Token. Deserialize depends on those exact positions.
        /// </summary>
        public override byte[] Serialize()
        {
            using (var memoryStream = new MemoryStream())
            {
                var writer = new BinaryWriter(memoryStream);
                writer.Write((short) SerializationRules);
                writer.Write(Success);
                writer.Write(Message);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);

                // A missing receipt is written as a zero length with no bytes after it.
                if (Receipt != null)
                {
                    var serializedReceipt = Receipt.Serialize();
                    writer.Write(serializedReceipt.Length);
                    writer.Write(serializedReceipt, 0, serializedReceipt.Length);
                }
                else
                {
                    writer.Write(0);
                }

                writer.Write(Token);

                // This is a fixed four-byte Int32, which Deserialize reads with ReadInt32 directly
                // after Token.
                writer.Write(UpgradeId);
                
                if (Player != null)
                {
                    var playerData = Player.Serialize(SerializationRules);
                    writer.Write(playerData.Length);
                    writer.Write(playerData, 0, playerData.Length);
                }
                else
                    writer.Write(0);

                if (Stats != null && Stats.Count() > 0)
                {
                    writer.Write(Stats.Count());
                    for (var index = 0; index < Stats.Count; index++)
                    {
                        // Null entries become zero lengths and the reader drops them, so the stat
                        // count after a round trip can be smaller than the count written.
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


        /// <summary>
        /// Builds the object through the parameterless constructor, which reaches the base
        /// constructor that sets UpdatePlayerAfterResponse to true, then fills the fields in write
        /// order.
        /// </summary>
        public static UpgradeResponse Deserialize(byte[] param)
        {
            var res = new UpgradeResponse();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                res.SerializationRules = (SerializationRules) reader.ReadInt16();
                res.Success = reader.ReadBoolean();
                res.Message = reader.ReadString();
                res.OperationCode = reader.ReadByte();
                res.OperationSubCode = reader.ReadInt16();

                // A zero length leaves Receipt null instead of calling Receipt.Deserialize.
                int receiptLenght = reader.ReadInt32();
                if (receiptLenght != 0)
                {
                    var reciptData = reader.ReadBytes(receiptLenght);
                    res.Receipt = Receipt.Deserialize(reciptData);
                }

                res.Token = reader.ReadString();
                
                res.UpgradeId = reader.ReadInt32();

                var pLenght = reader.ReadInt32();
                if (pLenght != 0)
                {
                    byte[] playerData = reader.ReadBytes(pLenght);
                    res.SetPlayer(Player.Deserialize(playerData));
                }
                // Stats is always a fresh list, and it stays empty when the stat count is zero.
                res.Stats = new List<Stat>();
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
