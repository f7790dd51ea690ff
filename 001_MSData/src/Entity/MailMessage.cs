/*
 * Serializes a mail message as its id, creation time, notification type and two text parameters.
 * Deserialize reads those fields back in the same order.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// A message in the player's mail. For a friend request Parameter1 is the sender's name and
    /// Parameter2 the sender's player id.
    /// </summary>
    [Serializable]
    public class MailMessage : SerializableEntity
    {
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public NotificationType Type { get; set; }
        /// <summary>
        /// The parameters default to empty strings because BinaryWriter cannot write a null string.
        /// </summary>
        public string Parameter1 { get; set; } = "";
        public string Parameter2 { get; set; } = "";

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                // ToBinary packs the ticks and the DateTimeKind into one Int64, which FromBinary
                // turns back into a DateTime with the same kind.
                writer.Write(CreatedOn.ToBinary());
                // The notification type goes out as one byte and is cast back to NotificationType
                // on reading.
                writer.Write((byte)Type);
                writer.Write(Parameter1);
                writer.Write(Parameter2);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static MailMessage Deserialize(byte[] param)
        {
            try
            {
                MailMessage target = new MailMessage();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.CreatedOn = DateTime.FromBinary(reader.ReadInt64());
                    target.Type = (NotificationType)reader.ReadByte();
                    target.Parameter1 = reader.ReadString();
                    target.Parameter2 = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                // A truncated record, or an Int64 that FromBinary rejects, ends up here wrapped.
                throw new Exception("MailMessage deserialization error", e);
            }
        }
    }
}
