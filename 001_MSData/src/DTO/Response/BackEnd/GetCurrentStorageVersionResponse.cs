/*
 * Returns the current storage version string from the back end. Unlike most of the responses here,
 * it writes and reads its header fields by hand instead of through WriteBase and ReadBase, so both
 * methods must list them in exactly the same order and with matching types.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.BackEnd
{
    [Serializable]
    public class GetCurrentStorageVersionResponse : MsOperationResponse
    {
        public string CurrentVersion { get; set; } = "";

        public GetCurrentStorageVersionResponse()
        {
        }

        public GetCurrentStorageVersionResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                // The rules go first as two bytes, and Deserialize casts them back from Int16.
                writer.Write((short) SerializationRules);
                writer.Write(Success);
                writer.Write(Message);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);
                writer.Write(Token);
                writer.Write(CurrentVersion);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetCurrentStorageVersionResponse Deserialize(byte[] param)
        {
            var r = new GetCurrentStorageVersionResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.SerializationRules = (SerializationRules) reader.ReadInt16();
                r.Success = reader.ReadBoolean();
                r.Message = reader.ReadString();
                // The operation code is read as one byte and the sub-code as Int16, so the types
                // written above must be the same for the version string to line up.
                r.OperationCode = reader.ReadByte();
                r.OperationSubCode = reader.ReadInt16();
                r.Token = reader.ReadString();
                r.CurrentVersion = reader.ReadString();

                return r;
            }
        }
    }
}
