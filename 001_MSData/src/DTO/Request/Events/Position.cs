/*
 * A point of three floats that writes itself as 12 bytes, X, Y then Z, each a four-byte
 * little-endian float, and reads them back in that order. Inside a request it is framed by a
 * presence flag and a length.
 */
using System;
using System.IO;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A point in the match; a class, because senders pass null for "unchanged".
    /// </summary>
    [Serializable]
    public class Position : SerializableEntity
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public Position(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(X);
                writer.Write(Y);
                writer.Write(Z);

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// This needs at least 12 bytes. A shorter array makes a ReadSingle throw
        /// EndOfStreamException, and any extra bytes are ignored.
        /// </summary>
        public static Position Deserialize(byte[] param)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                return new Position(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }
        }
    }
}
