/*
 * Converts a map record (id, name, game mode) to and from a compact byte layout. Serialize writes
 * the fields in a fixed order and Deserialize reads them back in that same order, so the two
 * methods must be changed together.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class Map : SerializableEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public GameMode Mode { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // Layout example: Id 1 and Name "Sea" give 4 bytes for the int, a 1-byte length
                // prefix plus 3 UTF-8 bytes for the string, and 1 byte for the mode, 9 bytes in
                // all.
                writer.Write(Id);
                writer.Write(Name);
                // Only the low byte of the mode value is kept.
                writer.Write((byte)Mode);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Map Deserialize(byte[] param)
        {
            try
            {
                Map target = new Map();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.Name = reader.ReadString();
                    target.Mode = (GameMode)reader.ReadByte();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any read failure, such as a truncated array raising EndOfStreamException, is
                // rethrown as one exception that keeps the cause as its inner exception.
                throw new Exception("Map deserialization error", e);
            }
        }
    }
}
