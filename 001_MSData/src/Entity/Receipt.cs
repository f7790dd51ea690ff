/*
 * Carries one external ID of a paid item as bytes: Serialize writes PayedForExternalId as a
 * length-prefixed UTF-8 string, and Deserialize reads that one string back.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class Receipt : SerializableEntity
    {
        public string PayedForExternalId { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // BinaryWriter throws on a null string, so PayedForExternalId must be set before
                // serializing.
                writer.Write(PayedForExternalId);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Receipt Deserialize(byte[] param)
        {
            try
            {
                Receipt target = new Receipt();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.PayedForExternalId = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Receipt deserialization error", e);
            }
        }
    }
}
