/*
 * Describes one item a box can hold, written as 9 bytes: the item type as one byte, then ItemId
 * and DefinedQuantity as Int32 values. Deserialize reads them in the same order and wraps any
 * failure, such as a short buffer, in an exception naming BoxItem.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Boxes
{
    [Serializable]
    public class BoxItem : SerializableEntity
    {
        public ShopItemType ItemType { get; set; }
        public int ItemId { get; set; }
        public int DefinedQuantity { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The type travels as a byte, so Deserialize casts that byte back to ShopItemType.
                writer.Write((byte)ItemType);
                writer.Write(ItemId);
                writer.Write(DefinedQuantity);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static BoxItem Deserialize(byte[] param)
        {
            try
            {
                BoxItem target = new BoxItem();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.ItemType = (ShopItemType)reader.ReadByte();
                    target.ItemId = reader.ReadInt32();
                    // A buffer of fewer than 9 bytes ends the read early.
                    target.DefinedQuantity = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("BoxItem deserialization error", e);
            }
        }
    }
}
