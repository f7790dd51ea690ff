using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response
{
    /// <summary>
    /// Base of every response. Every response starts with the same header: Int16
    /// SerializationRules, Success, Message, OperationCode and Int16 OperationSubCode; a reader
    /// can take the sub code from there before it picks the response type. This class itself
    /// writes the header, Token, the player (Int32 length and bytes, 0 for none) and the stats;
    /// the responses built on WriteBase and ReadBase add their own fields after these.
    /// </summary>
    [Serializable]
    public class MsOperationResponse
    {
        public SerializationRules SerializationRules { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public byte OperationCode { get; set; }
        public short OperationSubCode { get; set; }
        public string Token { get; set; } = "";
        public List<Stat> Stats { get; set; } = new List<Stat>();

        /// <summary>
        /// Tells the receiver to merge Player into its own with MsStorage.SetPlayer.
        /// </summary>
        public bool UpdatePlayerAfterResponse { get; set; }

        public Player Player { get; private set; }

        public MsOperationResponse()
        {
        }

        /// <summary>
        /// Answers the request with its operation code and sub code.
        /// </summary>
        public MsOperationResponse(MsOperationRequest request)
        {
            OperationCode = request.OperationCode;
            OperationSubCode = request.OperationSubCode;
        }

        public void SetPlayer(Player player)
        {
            Player = player;
        }

        public virtual byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                WriteBase(writer);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static MsOperationResponse Deserialize(byte[] param)
        {
            MsOperationResponse response = new MsOperationResponse();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                response.ReadBase(reader);

                return response;
            }
        }

        /// <summary>
        /// Writes the base layout; a response that adds fields writes them after it.
        /// </summary>
        protected void WriteBase(BinaryWriter writer)
        {
            writer.Write((short)SerializationRules);
            writer.Write(Success);
            writer.Write(Message);
            writer.Write(OperationCode);
            writer.Write(OperationSubCode);
            writer.Write(Token);
            if (Player != null)
            {
                byte[] player = Player.Serialize(SerializationRules);
                writer.Write(player.Length);
                writer.Write(player, 0, player.Length);
            }
            else
            {
                writer.Write(0);
            }

            writer.WriteList(Stats);
        }

        protected void ReadBase(BinaryReader reader)
        {
            SerializationRules = (SerializationRules)reader.ReadInt16();
            Success = reader.ReadBoolean();
            Message = reader.ReadString();
            OperationCode = reader.ReadByte();
            OperationSubCode = reader.ReadInt16();
            Token = reader.ReadString();
            int length = reader.ReadInt32();
            if (length != 0) SetPlayer(Player.Deserialize(reader.ReadBytes(length)));
            Stats = reader.ReadList<Stat>();
        }
    }
}
