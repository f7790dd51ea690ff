/*
 * Returns the stored data from the back end as one opaque byte block. The header is written by
 * hand field by field rather than through WriteBase, and the block follows it with an explicit
 * Int32 length. Deserialize mirrors that order exactly, so any change to one method must also be
 * made to the other.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.BackEnd
{
    [Serializable]
    public class GetStorageHttpResponse : MsOperationResponse
    {
        /// <summary>
        /// MsStorage.Serialize output; empty when the request failed.
        /// </summary>
        public byte[] SerializedAndCompressedStorage { get; set; } = new byte[0];

        public GetStorageHttpResponse()
        {
        }

        public GetStorageHttpResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                writer.Write((short) SerializationRules);
                writer.Write(Success);
                writer.Write(Message);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);
                writer.Write(Token);
                // BinaryWriter.Write(byte[]) adds no length of its own, so the count is written
                // first: a 1000-byte block takes 1004 bytes, and an empty one takes just the
                // 4-byte zero. Length is read here, so the property must not be set to null.
                writer.Write(SerializedAndCompressedStorage.Length);
                writer.Write(SerializedAndCompressedStorage);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetStorageHttpResponse Deserialize(byte[] param)
        {
            var r = new GetStorageHttpResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.SerializationRules = (SerializationRules) reader.ReadInt16();
                r.Success = reader.ReadBoolean();
                r.Message = reader.ReadString();
                r.OperationCode = reader.ReadByte();
                r.OperationSubCode = reader.ReadInt16();
                r.Token = reader.ReadString();
                // Reads the count, then exactly that many bytes.
                r.SerializedAndCompressedStorage = reader.ReadBytes(reader.ReadInt32());

                return r;
            }
        }
    }
}
