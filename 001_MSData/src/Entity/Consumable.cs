/*
 * Describes a consumable by its type, active time and percent, and converts it to and from a
 * 7-byte record of one type byte, a float and a 16-bit integer.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class Consumable : SerializableEntity
    {
        public ConsumableType Type { get; set; }
        public float ActiveTime { get; set; }
        public Int16 Percent { get; set; }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                // The type goes out as one byte, and Deserialize reads it back with ReadByte.
                bw.Write((byte) Type);
                bw.Write(ActiveTime);
                bw.Write(Percent);
                bw.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Any read failure, such as a buffer under 7 bytes, is rethrown as a general Exception
        /// with the original kept as the inner exception.
        /// </summary>
        public static Consumable Deserialize(byte[] param)
        {
            try
            {
                Consumable item = new Consumable();
                using (var ms = new MemoryStream(param))
                using (BinaryReader br = new BinaryReader(ms))
                {
                    item.Type = (ConsumableType) br.ReadByte();
                    item.ActiveTime = br.ReadSingle();
                    item.Percent = br.ReadInt16();
                    return item;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Consumable deserialization error", e);
            }
        }
    }
}
