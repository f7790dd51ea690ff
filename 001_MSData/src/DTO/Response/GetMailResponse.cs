/*
 * Carries a player's mail messages. Serialize writes the base layout, then the messages through
 * the shared list helpers; Deserialize reads the same two parts in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response
{
    /// <summary>
    /// Layout: the base layout, then the messages as a list.
    /// </summary>
    [Serializable]
    public class GetMailResponse : MsOperationResponse
    {
        /// <summary>
        /// Empty by default, so an empty mailbox still serializes.
        /// </summary>
        public List<MailMessage> Messages { get; set; } = new List<MailMessage>();

        public GetMailResponse()
        {
        }

        public GetMailResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                writer.WriteList(Messages);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetMailResponse Deserialize(byte[] param)
        {
            var r = new GetMailResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                // Replaces the default list with the one read, so ReadList must be given the same
                // element type that was written.
                r.Messages = reader.ReadList<MailMessage>();

                return r;
            }
        }
    }
}
