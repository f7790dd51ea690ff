/*
 * Represents a box by its Id alone and converts it to and from four bytes. Deserialize wraps any
 * read failure, such as input shorter than four bytes, in an exception naming Box, with the
 * original as its inner exception.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Boxes
{
    [Serializable]
    public class Box : SerializableEntity
    {
        public int Id { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Box Deserialize(byte[] param)
        {
            try
            {
                Box target = new Box();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Any bytes past the first four are ignored.
                    target.Id = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Box deserialization error", e);
            }
        }
    }
}
