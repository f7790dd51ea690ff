/*
 * Writes one chat message as its Guid, sender name, text and age in seconds, and reads it back in
 * that exact order.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Chats
{
    /// <summary>
    /// SecondsFromCreate is the message's age when the chat was read.
    /// </summary>
    [Serializable]
    public class ChatMessage : SerializableEntity
    {
        public Guid Id { get; set; }
        public string PlayerName { get; set; } = "";
        public string Message { get; set; } = "";
        public int SecondsFromCreate { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // ToByteArray yields 16 raw bytes with no length prefix, which is why Deserialize
                // reads exactly 16.
                writer.Write(Id.ToByteArray());
                // Strings go out length-prefixed in UTF-8, and BinaryWriter throws on null, so
                // PlayerName and Message default to empty strings.
                writer.Write(PlayerName);
                writer.Write(Message);
                writer.Write(SecondsFromCreate);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static ChatMessage Deserialize(byte[] param)
        {
            try
            {
                ChatMessage target = new ChatMessage();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // If fewer than 16 bytes remain, ReadBytes returns a shorter array and the
                    // Guid constructor throws, which the catch below wraps.
                    target.Id = new Guid(reader.ReadBytes(16));
                    target.PlayerName = reader.ReadString();
                    target.Message = reader.ReadString();
                    target.SecondsFromCreate = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("ChatMessage deserialization error", e);
            }
        }
    }
}
