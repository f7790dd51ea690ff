/*
 * Serializes a player's daily goal progress: id, current value and completion flag, then the
 * DailyGoal and the GiftForGoal, each as a length-prefixed nested record. Deserialize reads the
 * fixed fields and then both nested records in the same order, so the two methods must change
 * together.
 */
using System;
using System.IO;

namespace MS.Data.Entity.DailyGoals
{
    /// <summary>
    /// A player's progress on one daily goal; the goal itself is nested as an Int32 length and its
    /// bytes (0 when absent).
    /// </summary>
    [Serializable]
    public class GoalForPlayer : SerializableEntity
    {
        public int Id { get; set; }
        public int CurrentGoalValue { get; set; }
        public bool Completed { get; set; }
        public DailyGoal DailyGoal { get; set; }
        public GiftForGoal GiftForGoal { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                writer.Write(CurrentGoalValue);
                // The flag takes one byte, so the fixed part is 4 + 4 + 1 = 9 bytes before the
                // first length.
                writer.Write(Completed);
                if (DailyGoal != null)
                {
                    byte[] bytes = DailyGoal.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                // The gift uses the same length-prefixed layout. A present GiftForGoal adds 4 + 17
                // bytes when it holds a Gift, or 4 + 8 when it does not.
                if (GiftForGoal != null)
                {
                    byte[] giftBytes = GiftForGoal.Serialize();
                    writer.Write(giftBytes.Length);
                    writer.Write(giftBytes, 0, giftBytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GoalForPlayer Deserialize(byte[] param)
        {
            try
            {
                GoalForPlayer target = new GoalForPlayer();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.CurrentGoalValue = reader.ReadInt32();
                    target.Completed = reader.ReadBoolean();
                    int length = reader.ReadInt32();
                    if (length > 0) target.DailyGoal = DailyGoal.Deserialize(reader.ReadBytes(length));
                    // The same variable is reused for the second length. The DailyGoal bytes have
                    // been consumed by now, so this read lands on the gift's length.
                    length = reader.ReadInt32();
                    if (length > 0) target.GiftForGoal = GiftForGoal.Deserialize(reader.ReadBytes(length));

                    return target;
                }
            }
            catch (Exception e)
            {
                // A length larger than the remaining data makes ReadBytes return a short array,
                // and the nested Deserialize failure is wrapped again here.
                throw new Exception("GoalForPlayer deserialization error", e);
            }
        }
    }
}
