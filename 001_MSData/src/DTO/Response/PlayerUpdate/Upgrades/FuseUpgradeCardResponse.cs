/*
 * Carries the result of fusing upgrade cards: an optional receipt, the id of the resulting card,
 * the updated player and its stats. It serializes them to a binary record and reads them back. The
 * layout is the header, the receipt blob, Token, the player blob, the stat list, and finally
 * NewCardId as a trailing Int32. Serialize and Deserialize must visit fields in identical order,
 * and optional parts use an Int32 length prefix where zero means absent.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate.Upgrades
{
    [Serializable]
    public class FuseUpgradeCardResponse : WwOperationWithPlayerResponse
    {
        public Receipt Receipt { get; set; }
        public int NewCardId { get; set; }

        public FuseUpgradeCardResponse()
        {
        }

        public FuseUpgradeCardResponse(MsOperationRequest request, SerializationRules serializationRules, Player player)
                : base(request, serializationRules, player)
        {
        }


        /// <summary>
        /// NewCardId is written last, after the variable-length stats section, so a reader can
        /// reach it only by parsing every blob before it.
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

                // A zero length with no following bytes marks a missing receipt.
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
                        // Null stats are written as zero length and skipped on read. Writing [A,
                        // null, B] stores a count of 3, but Deserialize returns [A, B].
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

                // NewCardId must remain the final field, because Deserialize reads it only after
                // the stat loop ends.
                writer.Write(NewCardId);

                writer.Flush();
                return memoryStream.ToArray();
            }
        }


        public static FuseUpgradeCardResponse Deserialize(byte[] param)
        {
            var res = new FuseUpgradeCardResponse();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                res.SerializationRules = (SerializationRules) reader.ReadInt16();
                res.Success = reader.ReadBoolean();
                res.Message = reader.ReadString();
                res.OperationCode = reader.ReadByte();
                res.OperationSubCode = reader.ReadInt16();

                // The receipt is deserialized only when its length is nonzero; otherwise it stays
                // null.
                int receiptLenght = reader.ReadInt32();
                if (receiptLenght != 0)
                {
                    var reciptData = reader.ReadBytes(receiptLenght);
                    res.Receipt = Receipt.Deserialize(reciptData);
                }

                res.Token = reader.ReadString();

                var pLenght = reader.ReadInt32();
                if (pLenght != 0)
                {
                    byte[] playerData = reader.ReadBytes(pLenght);
                    res.SetPlayer(Player.Deserialize(playerData));
                }
                // Stats is reset to an empty list before reading, so it is never null on the
                // returned object.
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

                // This is read after the stats so that the stream position matches where Serialize
                // wrote it.
                res.NewCardId = reader.ReadInt32();

                return res;
            }
        }
    }
}
