/*
 * Round-trips the three address strings through a BinaryWriter in the order Version,
 * BackEndAddress, ServerAddress. Deserialize must read them in that same order, so a new field has
 * to be added to both methods at the same position.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// Where a client of this Version connects, as the router hands it out: the backend's base address
    /// for BackEnd requests and the game server's address.
    /// </summary>
    [Serializable]
    public class RegionConfiguration : SerializableEntity
    {
        /// <summary>
        /// These start empty rather than null, so a fresh instance can serialize; BinaryWriter
        /// throws on a null string.
        /// </summary>
        public string Version { get; set; } = "";
        public string BackEndAddress { get; set; } = "";
        public string ServerAddress { get; set; } = "";

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Version);
                writer.Write(BackEndAddress);
                writer.Write(ServerAddress);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static RegionConfiguration Deserialize(byte[] param)
        {
            try
            {
                RegionConfiguration target = new RegionConfiguration();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Version = reader.ReadString();
                    target.BackEndAddress = reader.ReadString();
                    target.ServerAddress = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                // A truncated buffer ends in an end-of-stream error and a null one in an argument
                // error, and both are wrapped here. Any bytes after ServerAddress are ignored.
                throw new Exception("RegionConfiguration deserialization error", e);
            }
        }
    }
}
