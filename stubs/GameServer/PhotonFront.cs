// Part of the stand-in for the game's server: the game server's side, PhotonFrames over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// A thread per link. The first frame must be Authenticate with the guest id and a session
    /// token of that guest's player; the user id given back is the player id. Then each
    /// OperationRequest gets one OperationResponse, in order, and the control frames are answered
    /// as PhotonFrame describes. A player who signs in again loses the older link.
    /// </summary>
    public class PhotonFront
    {
        public readonly HandlerTable<short, PlayerRecord> Requests = new HandlerTable<short, PlayerRecord>();

        private readonly Sessions Sessions;
        private readonly Dictionary<string, PhotonClient> SignedIn = new Dictionary<string, PhotonClient>();
        private readonly List<PhotonClient> Links = new List<PhotonClient>();
        private readonly List<Room> Rooms = new List<Room>();
        private TcpListener Listener;

        public PhotonFront(Sessions sessions)
        {
            Sessions = sessions;
        }

        public int Port { get; private set; }

        /// <summary>
        /// Raised, on the link's thread, when a signed-in player's link ends, unless he has signed
        /// in again on another one.
        /// </summary>
        public event Action<PlayerRecord> SignedOut;

        /// <summary>
        /// Raised with the room lock held: Joined once a client has joined a room and been told
        /// so, with the frame it asked by; Leaving before a client leaves its room; Raised before
        /// an event a client raised is passed on to the others, which a handler may change or,
        /// with its Data set to null, keep from them.
        /// </summary>
        public event Action<PhotonClient, PhotonFrame> Joined;
        public event Action<PhotonClient> Leaving;
        public event Action<PhotonClient, PhotonFrame> Raised;

        public void Start(int port)
        {
            Listener = new TcpListener(IPAddress.Loopback, port);
            Listener.Start();
            Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Listener.Stop();
            lock (Links)
            {
                foreach (PhotonClient client in Links)
                    client.Close();
            }
        }

        public bool Push(string userId, MsOperationRequest ev)
        {
            PhotonClient client = ClientOf(userId);
            if (client == null)
                return false;
            client.Send(new PhotonFrame { Kind = PhotonFrame.Event, OperationCode = ev.OperationCode, OperationSubCode = ev.OperationSubCode, Data = ev.Serialize() });
            return true;
        }

        /// <summary>
        /// Offline while no client is signed in as userId, in a fight while its client is in a room.
        /// </summary>
        public PlayerStatus StatusOf(string userId)
        {
            PhotonClient client = ClientOf(userId);
            return client == null ? PlayerStatus.Offline : client.Room == null ? PlayerStatus.InHangar : PlayerStatus.InFight;
        }

        /// <summary>
        /// The room of the client signed in as userId; null when there is none.
        /// </summary>
        public Room RoomOf(string userId)
        {
            return ClientOf(userId)?.Room;
        }

        /// <summary>
        /// The client signed in as userId; null when there is none.
        /// </summary>
        private PhotonClient ClientOf(string userId)
        {
            lock (SignedIn)
                return SignedIn.TryGetValue(userId, out PhotonClient client) ? client : null;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    PhotonClient client = new PhotonClient(Listener.AcceptTcpClient());
                    lock (Links)
                        Links.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        private void Serve(PhotonClient client)
        {
            try
            {
                PhotonFrame frame = PhotonFrame.Read(client.Stream);
                if (frame != null && frame.Kind == PhotonFrame.Authenticate && SignIn(client, frame))
                {
                    while ((frame = PhotonFrame.Read(client.Stream)) != null && frame.Kind != PhotonFrame.Disconnect)
                        Dispatch(client, frame);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }

            SignOut(client);
        }

        /// <summary>
        /// Params: the guest id, the session token.
        /// </summary>
        private bool SignIn(PhotonClient client, PhotonFrame frame)
        {
            PlayerRecord player = Sessions.Find(frame.Params[1]);
            if (player == null || player.Player.GuestId != frame.Params[0])
            {
                client.Send(new PhotonFrame { Kind = PhotonFrame.Authenticate, OperationSubCode = (short)DisconnectCause.InvalidAuthentication });
                return false;
            }

            client.Player = player;
            client.UserId = player.Player.Id.ToString();
            PhotonClient older;
            lock (SignedIn)
            {
                SignedIn.TryGetValue(client.UserId, out older);
                SignedIn[client.UserId] = client;
            }

            older?.Close();
            client.Send(new PhotonFrame { Kind = PhotonFrame.Authenticate, Params = new[] { client.UserId } });
            return true;
        }

        private void SignOut(PhotonClient client)
        {
            lock (Rooms)
                Leave(client);
            bool signedOut = false;
            lock (SignedIn)
            {
                if (client.UserId != null && SignedIn.TryGetValue(client.UserId, out PhotonClient current) && current == client)
                    signedOut = SignedIn.Remove(client.UserId);
            }

            if (signedOut)
                SignedOut?.Invoke(client.Player);

            lock (Links)
                Links.Remove(client);
            client.Close();
        }

        private void Dispatch(PhotonClient client, PhotonFrame frame)
        {
            switch (frame.Kind)
            {
                case PhotonFrame.OperationRequest:
                    byte[] reply = Requests.Handle(frame.OperationSubCode, frame.Data, client.Player, frame.OperationCode, frame.OperationSubCode);
                    client.Send(new PhotonFrame { Kind = PhotonFrame.OperationResponse, OperationCode = frame.OperationCode, OperationSubCode = frame.OperationSubCode, Data = reply });
                    return;
                case PhotonFrame.RaiseEvent:
                    List<PhotonClient> others;
                    lock (Rooms)
                    {
                        Raised?.Invoke(client, frame);
                        others = frame.Data == null ? new List<PhotonClient>() : client.Room?.Members.Where(m => m != client).ToList() ?? new List<PhotonClient>();
                    }
                    foreach (PhotonClient other in others)
                        other.Send(new PhotonFrame { Kind = PhotonFrame.Event, OperationCode = frame.OperationCode, OperationSubCode = frame.OperationSubCode, Data = frame.Data });
                    return;
                case PhotonFrame.JoinRandomRoom:
                case PhotonFrame.JoinRoom:
                    Room room = Join(client, frame);
                    client.Send(room != null ? new PhotonFrame { Kind = frame.Kind, Params = new[] { room.Name } } : new PhotonFrame { Kind = frame.Kind, OperationSubCode = 1 });
                    if (room != null)
                        lock (Rooms)
                            Joined?.Invoke(client, frame);
                    return;
                case PhotonFrame.LeaveRoom:
                    lock (Rooms)
                        Leave(client);
                    client.Send(new PhotonFrame { Kind = PhotonFrame.LeaveRoom });
                    return;
                case PhotonFrame.FindFriends:
                    client.Send(new PhotonFrame { Kind = PhotonFrame.FindFriends, Params = frame.Params.SelectMany(Find).ToArray() });
                    return;
            }
        }

        /// <summary>
        /// Leaves any room first. JoinRandomRoom takes the first room of the same game mode and size
        /// with a free place, or opens one; JoinRoom takes the named room while it has a free place.
        /// Null when there is none.
        /// </summary>
        private Room Join(PhotonClient client, PhotonFrame frame)
        {
            lock (Rooms)
            {
                Leave(client);
                Room room;
                if (frame.Kind == PhotonFrame.JoinRoom)
                {
                    room = Rooms.FirstOrDefault(r => r.Name == frame.Params[0] && r.Members.Count < r.ExpectedPlayers);
                    if (room == null)
                        return null;
                }
                else
                {
                    int expected = int.Parse(frame.Params[1]);
                    room = Rooms.FirstOrDefault(r => r.GameMode == frame.Params[0] && r.ExpectedPlayers == expected && r.Members.Count < expected);
                    if (room == null)
                    {
                        room = new Room { Name = Guid.NewGuid().ToString("N"), GameMode = frame.Params[0], ExpectedPlayers = expected };
                        Rooms.Add(room);
                    }
                }

                room.Members.Add(client);
                client.Room = room;
                return room;
            }
        }

        /// <summary>
        /// Called with the room lock held. An emptied room is closed.
        /// </summary>
        private void Leave(PhotonClient client)
        {
            if (client.Room == null)
                return;
            Leaving?.Invoke(client);
            client.Room.Members.Remove(client);
            if (client.Room.Members.Count == 0)
                Rooms.Remove(client.Room);
            client.Room = null;
        }

        /// <summary>
        /// The user id, "1" or "0" for online, and the room name or "".
        /// </summary>
        private IEnumerable<string> Find(string userId)
        {
            PhotonClient client = ClientOf(userId);
            return new[] { userId, client != null ? "1" : "0", client?.Room?.Name ?? "" };
        }
    }
}
