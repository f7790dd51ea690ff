/*
 * Packs a chat's type and its message list into bytes and back: one byte for the type, then the
 * messages through the WriteList extension. Deserialize reads the same two parts in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.Extensions;

namespace MS.Data.Entity.Chats
{
    /// <summary>
    /// The messages of one chat, oldest first.
    /// </summary>
    [Serializable]
    public class Chat : SerializableEntity
    {
        public ChatType Type { get; set; }
        public List<ChatMessage> Messages { get; set; } = new List<ChatMessage>();

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The type goes out as a single byte, which Deserialize casts back to ChatType.
                writer.Write((byte)Type);
                writer.WriteList(Messages);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Chat Deserialize(byte[] param)
        {
            try
            {
                Chat target = new Chat();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Type = (ChatType)reader.ReadByte();
                    // The list read here replaces the empty default list set by the initializer.
                    target.Messages = reader.ReadList<ChatMessage>();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chat deserialization error", e);
            }
        }
    }
}
