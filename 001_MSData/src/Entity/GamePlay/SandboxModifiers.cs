/*
 * Serializes a sandbox modifiers record, which carries only its Int32 Id, as four little-endian
 * bytes and restores it from them.
 */
using System;
using System.IO;

namespace MS.Data.Entity.GamePlay
{
    [Serializable]
    public class SandboxModifiers : SerializableEntity
    {
        public int Id { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);

                // ToArray runs after Flush so it sees the written Id.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static SandboxModifiers Deserialize(byte[] param)
        {
            try
            {
                SandboxModifiers target = new SandboxModifiers();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Extra bytes after the first four are ignored. Fewer than four make ReadInt32
                    // throw, and the catch below wraps that.
                    target.Id = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("SandboxModifiers deserialization error", e);
            }
        }
    }
}
