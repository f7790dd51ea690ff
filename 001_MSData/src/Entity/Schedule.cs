/*
 * Stores the window as two 64-bit values from DateTime.ToBinary, start then end, and rebuilds them
 * with DateTime.FromBinary in that order.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// A time span in UTC in which a game mode is open.
    /// </summary>
    [Serializable]
    public class Schedule : SerializableEntity
    {
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // ToBinary keeps the DateTime's Kind, so a value built as UTC comes back as UTC.
                // Nothing here checks the Kind or that the start comes before the end.
                writer.Write(StartDateUtc.ToBinary());
                writer.Write(EndDateUtc.ToBinary());

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Schedule Deserialize(byte[] param)
        {
            try
            {
                Schedule target = new Schedule();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.StartDateUtc = DateTime.FromBinary(reader.ReadInt64());
                    target.EndDateUtc = DateTime.FromBinary(reader.ReadInt64());

                    return target;
                }
            }
            catch (Exception e)
            {
                // A buffer shorter than 16 bytes fails on the second ReadInt64 and is reported
                // through this wrapper.
                throw new Exception("Schedule deserialization error", e);
            }
        }
    }
}
