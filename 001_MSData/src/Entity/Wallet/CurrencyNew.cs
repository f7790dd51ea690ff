/*
 * Holds a currency's Id and Type and converts them to bytes and back. Serialize writes the int Id
 * as four bytes, then Type as one byte. Deserialize reads those five bytes in the same order, so
 * the two methods must change together.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Wallet
{
    [Serializable]
    public class CurrencyNew : SerializableEntity
    {
        public int Id { get; set; }
        public CurrencyType Type { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                // The cast keeps only the low byte of Type's value, and Deserialize casts that
                // byte back.
                writer.Write((byte)Type);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static CurrencyNew Deserialize(byte[] param)
        {
            try
            {
                CurrencyNew target = new CurrencyNew();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.Type = (CurrencyType)reader.ReadByte();

                    return target;
                }
            }
            catch (Exception e)
            {
                // A null or short buffer ends here, with the reader's exception kept as
                // InnerException.
                throw new Exception("CurrencyNew deserialization error", e);
            }
        }
    }
}
