/*
 * Sends a Chat inside a response: Serialize writes the base layout, then the chat's own bytes
 * behind an Int32 length, and Deserialize reads that length first to know how many bytes to hand
 * to Chat.Deserialize.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Chats;

namespace MS.Data.DTO.Response.BackEnd
{
    /// <summary>
    /// Layout: the base layout, then the chat, length-prefixed.
    /// </summary>
    [Serializable]
    public class GetChatResponse : MsOperationResponse
    {
        /// <summary>
        /// Defaults to an empty Chat, so a fresh response serializes without a null check.
        /// </summary>
        public Chat Chat { get; set; } = new Chat();

        public GetChatResponse()
        {
        }

        public GetChatResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                var bytes = Chat.Serialize();
                // The length lets the reader cut the chat out exactly; for example, a 40-byte chat
                // adds 44 bytes.
                writer.Write(bytes.Length);
                writer.Write(bytes, 0, bytes.Length);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetChatResponse Deserialize(byte[] param)
        {
            var r = new GetChatResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                r.Chat = Chat.Deserialize(reader.ReadBytes(reader.ReadInt32()));

                return r;
            }
        }
    }
}
