/*
 * Serializes a claim-repair result to bytes and back in one fixed order. The order is rules as a
 * short, success flag, message, operation code, sub-code and token, then the player bytes behind
 * an Int32 length, with 0 meaning no player. Unlike the other player-update responses here, no
 * stat section is written or read.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    [Serializable]
    public class ClaimRepairResponse : WwOperationWithPlayerResponse
    {
        public ClaimRepairResponse()
        {
        }

        public ClaimRepairResponse(MsOperationRequest request, SerializationRules serializationRules, Entity.Player player) : base(request, serializationRules, player)
        {
        }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // Each write has a matching read in Deserialize of the same width and position;
                // Message and Token must be non-null for BinaryWriter.
                bw.Write((short) SerializationRules);
                bw.Write(Success);
                bw.Write(Message);
                bw.Write(OperationCode);
                bw.Write(OperationSubCode);
                bw.Write(Token);
                if (Player != null)
                {
                    var encoded = Player.Serialize(SerializationRules);
                    bw.Write(encoded.Length);
                    bw.Write(encoded, 0, encoded.Length);
                }
                else
                {
                    bw.Write(0);
                }

                bw.Flush();
                return ms.ToArray();
            }
        }

        public static ClaimRepairResponse Deserialize(byte[] param)
        {
            var instance = new ClaimRepairResponse();
            using (var ms = new MemoryStream(param))
            using (var br = new BinaryReader(ms))
            {
                instance.SerializationRules = (SerializationRules) br.ReadInt16();
                instance.Success = br.ReadBoolean();
                instance.Message = br.ReadString();
                instance.OperationCode = br.ReadByte();
                instance.OperationSubCode = br.ReadInt16();
                instance.Token = br.ReadString();
                var length = br.ReadInt32();
                // Any bytes after the player are ignored, and Stats is never set here, so it keeps
                // whatever the parameterless constructor leaves.
                if (length != 0)
                {
                    instance.SetPlayer(Entity.Player.Deserialize(br.ReadBytes(length)));
                }

                return instance;
            }
        }
    }
}
