// Stand-in for Photon PUN classic: one frame of the loopback TCP link between the client and the game server stand-in.
using System.Buffers.Binary;
using System.IO;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// On the wire, in BinaryWriter encoding: Int32 length of the rest, Kind, OperationCode, Int16
    /// OperationSubCode, Int32 count and that many strings (Params), Int32 length and the Data bytes.
    /// The server answers each control kind (Authenticate, JoinRandomRoom, JoinRoom, LeaveRoom,
    /// FindFriends) with a frame of the same kind whose sub code is 0 for success.
    /// </summary>
    public class PhotonFrame
    {
        /// <summary>
        /// Params: user id, token. Answer Params: the user id the server gives.
        /// </summary>
        public const byte Authenticate = 1;
        /// <summary>
        /// Data: request.Serialize(). Answered by an OperationResponse.
        /// </summary>
        public const byte OperationRequest = 2;
        /// <summary>
        /// Data: response.Serialize(). The server may also send one unasked.
        /// </summary>
        public const byte OperationResponse = 3;
        /// <summary>
        /// Server to client. Data: the event's Serialize().
        /// </summary>
        public const byte Event = 4;
        /// <summary>
        /// Client to server: passed on as an Event to the others in the sender's room.
        /// </summary>
        public const byte RaiseEvent = 5;
        /// <summary>
        /// Params: game mode, expected players, nick name, guest id, level, plane ids joined by ",",
        /// then one per invited user id. Answer Params: the room name.
        /// </summary>
        public const byte JoinRandomRoom = 6;
        /// <summary>
        /// Params: room name, leader user id, nick name, guest id, level, plane ids joined by ",".
        /// Answer Params: the room name.
        /// </summary>
        public const byte JoinRoom = 7;
        /// <summary>
        /// Always answered, in a room or not; the server may also send it unasked.
        /// </summary>
        public const byte LeaveRoom = 8;
        /// <summary>
        /// Params: the user ids. Answer Params: three for each of them: user id, "1" or "0" for
        /// online, the room name or "".
        /// </summary>
        public const byte FindFriends = 9;
        /// <summary>
        /// Either side, then it closes the link. From the server the sub code is the DisconnectCause.
        /// </summary>
        public const byte Disconnect = 10;

        public byte Kind;
        public byte OperationCode;
        public short OperationSubCode;
        public string[] Params = new string[0];
        public byte[] Data = new byte[0];

        /// <summary>
        /// The length is filled in last, and the frame goes in one write to the stream: a closed link
        /// throws ObjectDisposedException, which its senders expect.
        /// </summary>
        public void Write(Stream stream)
        {
            using (MemoryStream body = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(body);
                writer.Write(0);
                writer.Write(Kind);
                writer.Write(OperationCode);
                writer.Write(OperationSubCode);
                writer.Write(Params.Length);
                foreach (string param in Params)
                    writer.Write(param);
                writer.Write(Data.Length);
                writer.Write(Data);
                writer.Flush();

                BinaryPrimitives.WriteInt32LittleEndian(body.GetBuffer(), (int)body.Length - 4);
                stream.Write(body.GetBuffer(), 0, (int)body.Length);
            }
        }

        /// <summary>
        /// Null when the stream ended between frames.
        /// </summary>
        public static PhotonFrame Read(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            if (length == null)
                return null;

            BinaryReader reader = new BinaryReader(new MemoryStream(ReadExactly(stream, BinaryPrimitives.ReadInt32LittleEndian(length)) ?? throw new EndOfStreamException()));
            PhotonFrame frame = new PhotonFrame { Kind = reader.ReadByte(), OperationCode = reader.ReadByte(), OperationSubCode = reader.ReadInt16() };
            frame.Params = new string[reader.ReadInt32()];
            for (int i = 0; i < frame.Params.Length; i++)
                frame.Params[i] = reader.ReadString();
            frame.Data = reader.ReadBytes(reader.ReadInt32());
            return frame;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, got; read < count; read += got)
                if ((got = stream.Read(buffer, read, count - read)) == 0)
                    return null;
            return buffer;
        }
    }
}
