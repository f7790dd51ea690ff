/*
 * Serializes a localization entry as three length-prefixed UTF-8 strings: key, then English, then
 * Russian text. Deserialize reads them in that same order.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// One localized string per key; MsStorage.GetLocalizedString picks En or Ru.
    /// </summary>
    [Serializable]
    public class Localization : SerializableEntity
    {
        /// <summary>
        /// None of the three strings has a default, and BinaryWriter throws on a null string, so
        /// all must be set before Serialize.
        /// </summary>
        public string Key { get; set; }
        public string En { get; set; }
        public string Ru { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Key);
                writer.Write(En);
                writer.Write(Ru);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Localization Deserialize(byte[] param)
        {
            try
            {
                Localization target = new Localization();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Each string carries its own length prefix, so reading them in a different
                    // order would mix up the fields rather than fail.
                    target.Key = reader.ReadString();
                    target.En = reader.ReadString();
                    target.Ru = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Localization deserialization error", e);
            }
        }
    }
}
