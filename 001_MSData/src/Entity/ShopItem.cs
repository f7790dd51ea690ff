/*
 * Sends a shop offer as a fixed-order record: the int Id, the Name and ExternalId strings, the
 * ints ItemId and ItemQuantity, an ItemType byte, the float Price and a Currency byte. Deserialize
 * mirrors the writes step for step, so both lists must change together or every later field is
 * misread.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// Left open for the store item of the game, which copies these members in its own constructor.
    /// Name and ExternalId must not be null when serializing.
    /// </summary>
    [Serializable]
    public class ShopItem : SerializableEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ExternalId { get; set; }
        public int ItemId { get; set; }
        public int ItemQuantity { get; set; }
        public ShopItemType ItemType { get; set; }
        public float Price { get; set; }
        public Currency Currency { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                writer.Write(Name);
                writer.Write(ExternalId);
                writer.Write(ItemId);
                writer.Write(ItemQuantity);
                // The enum is narrowed to one byte, so only values from 0 to 255 survive the trip;
                // a larger one would come back as its low byte.
                writer.Write((byte)ItemType);
                writer.Write(Price);
                writer.Write((byte)Currency);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static ShopItem Deserialize(byte[] param)
        {
            try
            {
                ShopItem target = new ShopItem();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.Name = reader.ReadString();
                    target.ExternalId = reader.ReadString();
                    target.ItemId = reader.ReadInt32();
                    target.ItemQuantity = reader.ReadInt32();
                    // The cast does not check the byte against the defined ShopItemType members,
                    // so an unknown value passes through as an undefined enum.
                    target.ItemType = (ShopItemType)reader.ReadByte();
                    target.Price = reader.ReadSingle();
                    target.Currency = (Currency)reader.ReadByte();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("ShopItem deserialization error", e);
            }
        }
    }
}
