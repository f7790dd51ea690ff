/*
 * An amount of one currency, stored as two little-endian four-byte fields: CurrencyId, then Value.
 * Serialize and Deserialize must keep this order.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Wallet
{
    /// <summary>
    /// An amount of the CurrencyNew with this id.
    /// </summary>
    [Serializable]
    public class CurrencyValue : SerializableEntity
    {
        public int CurrencyId { get; set; }
        public uint Value { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(CurrencyId);
                // Example: CurrencyId 1 and Value 250 give the bytes 01 00 00 00 FA 00 00 00.
                writer.Write(Value);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static CurrencyValue Deserialize(byte[] param)
        {
            try
            {
                CurrencyValue target = new CurrencyValue();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.CurrencyId = reader.ReadInt32();
                    target.Value = reader.ReadUInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any read failure, such as a buffer under eight bytes, is rethrown with the
                // reader's exception as InnerException.
                throw new Exception("CurrencyValue deserialization error", e);
            }
        }
    }
}
