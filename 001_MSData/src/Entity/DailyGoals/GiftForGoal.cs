/*
 * Serializes a goal's gift count as an Int32, followed by the nested Gift's own bytes behind an
 * Int32 length. A length of 0 marks a missing gift.
 */
using System;
using System.IO;

namespace MS.Data.Entity.DailyGoals
{
    /// <summary>
    /// The gift of a goal, given Quantity times.
    /// </summary>
    [Serializable]
    public class GiftForGoal : SerializableEntity
    {
        public int Quantity { get; set; }
        public Gift Gift { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Quantity);
                if (Gift != null)
                {
                    byte[] bytes = Gift.Serialize();
                    // The length lets Deserialize cut out exactly the gift's bytes. For a Gift it
                    // is always 9, giving 4 + 4 + 9 = 17 bytes in all.
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // Without a gift the record is just 8 bytes: the count and a zero length.
                    writer.Write(0);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GiftForGoal Deserialize(byte[] param)
        {
            try
            {
                GiftForGoal target = new GiftForGoal();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Quantity = reader.ReadInt32();
                    int length = reader.ReadInt32();
                    // A zero length leaves Gift null.
                    if (length > 0) target.Gift = Gift.Deserialize(reader.ReadBytes(length));

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("GiftForGoal deserialization error", e);
            }
        }
    }
}
