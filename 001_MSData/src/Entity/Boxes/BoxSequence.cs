/*
 * Turns a box sequence id into a 4-byte little-endian record and back. Serialize and Deserialize
 * must agree on that single Int32.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Boxes
{
    [Serializable]
    public class BoxSequence : SerializableEntity
    {
        public int Id { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);

                // ToArray copies what the stream holds, so the writer is flushed first.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static BoxSequence Deserialize(byte[] param)
        {
            try
            {
                BoxSequence target = new BoxSequence();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Short or null input fails inside the reader and surfaces here, wrapped with the
                // cause as the inner exception.
                throw new Exception("BoxSequence deserialization error", e);
            }
        }
    }
}
