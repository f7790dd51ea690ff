/*
 * Serializes a daily goal definition as a type byte, the target value, a text key and an
 * experience amount. Deserialize reads those four fields back in the same order.
 */
using System;
using System.IO;

namespace MS.Data.Entity.DailyGoals
{
    /// <summary>
    /// A goal of its Type's kind, done at GoalValue.
    /// </summary>
    [Serializable]
    public class DailyGoal : SerializableEntity
    {
        public DailyGoalType Type { get; set; }
        public int GoalValue { get; set; }
        /// <summary>
        /// Unlike the other fields it has no default, and BinaryWriter.Write throws on a null
        /// string, so it must be set before Serialize.
        /// </summary>
        public string TextKey { get; set; }
        public int Experience { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // One byte for the type, which Deserialize casts back to DailyGoalType.
                writer.Write((byte)Type);
                writer.Write(GoalValue);
                writer.Write(TextKey);
                writer.Write(Experience);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static DailyGoal Deserialize(byte[] param)
        {
            try
            {
                DailyGoal target = new DailyGoal();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Type = (DailyGoalType)reader.ReadByte();
                    target.GoalValue = reader.ReadInt32();
                    target.TextKey = reader.ReadString();
                    target.Experience = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any read failure ends here, for example input that is cut short inside TextKey.
                throw new Exception("DailyGoal deserialization error", e);
            }
        }
    }
}
