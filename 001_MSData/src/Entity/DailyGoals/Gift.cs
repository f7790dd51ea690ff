/*
 * Stores a gift as a fixed 9-byte record: one byte of ShopItemType, then GiftId and Quantity as
 * Int32 values. Deserialize reads them back in the same order.
 */
using System;
using System.IO;

namespace MS.Data.Entity.DailyGoals
{
    /// <summary>
    /// What a goal gives: Quantity of the item GiftId of this Type (a ConsumableType or BoxType
    /// value for consumables and boxes).
    /// </summary>
    [Serializable]
    public class Gift : SerializableEntity
    {
        public ShopItemType Type { get; set; }
        public int GiftId { get; set; }
        public int Quantity { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write((byte)Type);
                writer.Write(GiftId);
                // Every gift therefore takes 1 + 4 + 4 = 9 bytes, the length GiftForGoal writes in
                // front of it.
                writer.Write(Quantity);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Gift Deserialize(byte[] param)
        {
            try
            {
                Gift target = new Gift();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Input shorter than 9 bytes runs out of data in one of these reads and is
                    // reported through the catch below.
                    target.Type = (ShopItemType)reader.ReadByte();
                    target.GiftId = reader.ReadInt32();
                    target.Quantity = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Gift deserialization error", e);
            }
        }
    }
}
