/*
 * Serializes a league, whose only field is its Int32 Id, to four little-endian bytes and reads it
 * back.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class League : SerializableEntity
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

        public static League Deserialize(byte[] param)
        {
            try
            {
                League target = new League();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Bytes past the first four are not read, and a shorter array makes ReadInt32
                    // throw.
                    target.Id = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // The rethrown exception names League and keeps the reader's error as the inner
                // exception.
                throw new Exception("League deserialization error", e);
            }
        }
    }
}
