// Part of the stand-in for the game's server: starts and stops it, in-process or from Program.
using System;
using System.IO;
using MS.Data.DTO.Request;

namespace GameServer
{
    /// <summary>
    /// The router and the backend over HTTP and the game server over Photon frames, on 127.0.0.1.
    /// Settings are read at each request, so a test may change GameVersion while it runs.
    /// </summary>
    public class Server
    {
        public ServerSettings Settings { get; }
        public PlayerStore Players { get; }

        /// <summary>
        /// Friends, mail, squads and chats.
        /// </summary>
        public SocialState Social { get; } = new SocialState();

        public int HttpPort => Http.Port;
        public int PhotonPort => Photon.Port;

        internal GameData Data { get; }
        internal Sessions Sessions { get; } = new Sessions();
        internal HttpFront Http { get; }
        internal PhotonFront Photon { get; }

        private Server(ServerSettings settings, GameData data)
        {
            Settings = settings;
            Data = data;
            Players = new PlayerStore(data, settings.PresetGuestId);
            Http = new HttpFront(Sessions);
            Photon = new PhotonFront(Sessions);
            Http.Routes.BeforeEach = Photon.Requests.BeforeEach = PlaneHandlers.CountDownRepairs;
            new AuthHandlers(this).Add();
            new StorageHandlers(this).Add();
            new ProgressHandlers(this).Add();
            new SocialHandlers(this).Add();
            new PlaneHandlers(this).Add();
            new IncomeHandlers(this).Add();
            new MatchHandlers(this).Add();
            new TutorialHandlers(this).Add();
            new EconomyHandlers(this).Add();
            new BattleHandlers(this).Add();
        }

        /// <summary>
        /// Reads gamedata.json beside the program and listens on the settings' ports (0 = a free one).
        /// </summary>
        public static Server Start(ServerSettings settings)
        {
            Server server = new Server(settings, GameData.Load(Path.Combine(AppContext.BaseDirectory, "gamedata.json")));
            server.Http.Start(settings.HttpPort);
            server.Photon.Start(settings.PhotonPort);
            return server;
        }

        /// <summary>
        /// Sends the event to the client signed in as userId (the player id, as the sign-in gave it);
        /// false when there is none.
        /// </summary>
        public bool Push(string userId, MsOperationRequest ev)
        {
            return Photon.Push(userId, ev);
        }

        /// <summary>
        /// Closes both listeners and every client link.
        /// </summary>
        public void Stop()
        {
            Http.Stop();
            Photon.Stop();
        }
    }
}
