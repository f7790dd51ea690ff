/*
 * Encodes a notification as a one-byte type, an int count and that many length-prefixed strings,
 * and decodes the same layout back. A null parameter list and an empty one both produce a zero
 * count. Deserialize therefore always returns a non-null list, which may be empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace MS.Data.Entity
{
    [Serializable]
    public class Notification : SerializableEntity
    {
        public NotificationType Type { get; set; }

        public List<string> Parameters { get; set; }

        public override byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);

                writer.Write((byte)this.Type);

                // Example: Parameters ["a", "bc"] gives 1 type byte, 4 count bytes, then 1+1 and
                // 1+2 bytes for the prefixed strings, 10 bytes in all. Otherwise a zero count is
                // written.
                if (this.Parameters != null && this.Parameters.Count() > 0)
                {
                    writer.Write(this.Parameters.Count());
                    for (int i = 0; i < this.Parameters.Count; ++i)
                    {
                        writer.Write(this.Parameters[i]);
                    }
                }
                else
                    writer.Write(0);
                

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Notification Deserialize(byte[] param)
        {
            // Read errors here, such as a truncated array, surface as the reader's own exceptions
            // without wrapping.
            var target = new Notification();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                target.Type = (NotificationType)reader.ReadByte();
                // The list is created before the count is read, so a zero count still yields an
                // empty list rather than null.
                target.Parameters = new List<string>();
                // A zero or negative count skips the loop entirely.
                int count = reader.ReadInt32();
                if (count != 0)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        target.Parameters.Add(reader.ReadString());
                    }
                }
                return target;
            }
        }
    }
}
