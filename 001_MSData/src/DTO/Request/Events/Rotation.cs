/*
 * A quaternion of four floats that writes itself as 16 bytes in X, Y, Z, W order and reads them
 * back the same way. Inside a request it is framed by a presence flag and a length.
 */
using System;
using System.IO;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A rotation as a quaternion; a class, because senders pass null for "unchanged".
    /// </summary>
    [Serializable]
    public class Rotation : SerializableEntity
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        public Rotation(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(X);
                writer.Write(Y);
                writer.Write(Z);
                writer.Write(W);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Rotation Deserialize(byte[] param)
        {
            try
            {
                // This starts from an all-zero quaternion and overwrites each component in turn,
                // so the value is returned only once all four reads succeed.
                Rotation target = new Rotation(0, 0, 0, 0);

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.X = reader.ReadSingle();
                    target.Y = reader.ReadSingle();
                    target.Z = reader.ReadSingle();
                    target.W = reader.ReadSingle();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any read failure, such as an array shorter than 16 bytes, is rethrown as a plain
                // Exception with the original as its inner exception, whereas Position lets the
                // failure through unchanged.
                throw new Exception("Rotation deserialization error", e);
            }
        }
    }
}
