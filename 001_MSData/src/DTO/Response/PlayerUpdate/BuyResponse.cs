/*
 * Answers a purchase with its receipt, the vendor receipt text, any box contents, the updated
 * player and the stats. The header and every block are written by hand in Serialize and read back
 * in the same order in Deserialize. Each optional entity sits behind an Int32 length that is 0
 * when the entity is null, so the reader knows whether to call that entity's Deserialize.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Stats;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    /// <summary>
    /// Layout: header, Receipt block, Token, VendorReceipt, BoxOpenResult block, Player block,
    /// stats. BoxOpenResult holds the items when the item bought is a box.
    /// </summary>
    [Serializable]
    public class BuyResponse : WwOperationWithPlayerResponse
    {
        public Receipt Receipt { get; set; }
        public string VendorReceipt { get; set; } = "";
        public BoxOpenResult BoxOpenResult { get; set; }

        public BuyResponse()
        {
        }

        public BuyResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                // The rules written here are the same value passed to Player.Serialize below.
                writer.Write((short) SerializationRules);
                writer.Write(Success);
                writer.Write(Message);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);
                if (Receipt != null)
                {
                    var receiptByteArray = Receipt.Serialize();
                    writer.Write(receiptByteArray.Length);
                    writer.Write(receiptByteArray, 0, receiptByteArray.Length);
                }
                else
                {
                    // A zero length stands for no receipt; Deserialize then reads nothing more for
                    // it and leaves Receipt null.
                    writer.Write(0);
                }

                // Token sits between the receipt and VendorReceipt rather than in the header, and
                // Deserialize reads it at the same point.
                writer.Write(Token);
                writer.Write(VendorReceipt);
                if (BoxOpenResult != null)
                {
                    var boxByteArray = BoxOpenResult.Serialize();
                    writer.Write(boxByteArray.Length);
                    writer.Write(boxByteArray, 0, boxByteArray.Length);
                }
                else
                {
                    writer.Write(0);
                }

                if (Player != null)
                {
                    // The player is serialized under the response's rules, after the box block.
                    var playerByteArray = Player.Serialize(SerializationRules);
                    writer.Write(playerByteArray.Length);
                    writer.Write(playerByteArray, 0, playerByteArray.Length);
                }
                else
                {
                    writer.Write(0);
                }

                writer.WriteList(Stats);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static BuyResponse Deserialize(byte[] param)
        {
            var r = new BuyResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.SerializationRules = (SerializationRules) reader.ReadInt16();
                r.Success = reader.ReadBoolean();
                r.Message = reader.ReadString();
                r.OperationCode = reader.ReadByte();
                r.OperationSubCode = reader.ReadInt16();
                var receiptLength = reader.ReadInt32();
                // A receipt that serialized to zero bytes would come back as null, because 0 is
                // the absent marker.
                if (receiptLength != 0) r.Receipt = Receipt.Deserialize(reader.ReadBytes(receiptLength));
                r.Token = reader.ReadString();
                r.VendorReceipt = reader.ReadString();
                var boxLength = reader.ReadInt32();
                if (boxLength != 0) r.BoxOpenResult = BoxOpenResult.Deserialize(reader.ReadBytes(boxLength));
                var playerLength = reader.ReadInt32();
                // Goes through the base type's SetPlayer rather than setting Player directly.
                if (playerLength != 0) r.SetPlayer(Player.Deserialize(reader.ReadBytes(playerLength)));
                // Stats come last, so every block above must be read fully before the list.
                r.Stats = reader.ReadList<Stat>();

                return r;
            }
        }
    }
}
