using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using ExitGames.Client.Photon;
using GameServer;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.SceneManagement;
using WarWings.Context;
using WarWings.Host;
using Xunit;

namespace WarWings.Tests
{
    /// <summary>
    /// The game joined as the start joins it, against the server stand-in on free ports, in a fresh
    /// engine and data folder. Standard output is kept in Printed while it lives. Its frames don't
    /// keep pace with the wall clock unless a test turns Runner.KeepPace on.
    /// </summary>
    public sealed class GameStart : IDisposable
    {
        public const string PresetGuest = "preset-guest";

        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        private readonly ServerSettings _serverSettings = new ServerSettings { GameVersion = "1.0", PresetGuestId = PresetGuest };
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "WarWings.Tests." + Guid.NewGuid().ToString("N"));

        public GameStart()
        {
            Output = TextWriter.Synchronized(_log);
            Console.SetOut(Output);
            EngineLoop.Reset();
            StartServer();
            // The tests' player is a new one past the first tutorial, set up further by each test;
            // the start's preset player is tried from the start itself.
            PlayerRecord preset = Server.Players.GetOrCreate(PresetGuest), plain = new PlayerFactory(Server.Data).Create(1, PresetGuest);
            (preset.Player, preset.DailyGoals) = (plain.Player, plain.DailyGoals);
            preset.Player.TutorialStatus = TutorialStep.Main;
            Settings = HostSettings.Parse(new[] { "--router", "http://127.0.0.1:" + Server.HttpPort, "--data", _dataPath });
            Settings.Apply();
            HostTables.Fill();
            Runner = new CommandRunner(Output) { KeepPace = false };

            // The context outlives a test and can't be made again; ResetGame would also load AppStart.
            GameContext.Instance.Player = null;
            GameContext.Instance.MatchContext = null;
            GameContext.Instance.Fireteam = new List<FireteamMember>();
            GameContext.Instance.FIreteamLaderChosenGameMode = null;
            GameContext.Instance.FIreteamLaderChosenMapName = "";
        }

        public TextWriter Output { get; }
        public HostSettings Settings { get; }
        public CommandRunner Runner { get; }
        public Server Server { get; private set; }

        public static string ActiveScene => SceneManager.GetActiveScene().name;

        public string Printed
        {
            get
            {
                lock (Output)
                    return _log.ToString();
            }
        }

        /// <summary>
        /// The first start takes free ports; a later one listens on the same ports again.
        /// </summary>
        public void StartServer()
        {
            Server = Server.Start(_serverSettings);
            _serverSettings.HttpPort = Server.HttpPort;
            _serverSettings.PhotonPort = Server.PhotonPort;
        }

        /// <summary>
        /// Loads the first scene, as a guest the server knows by guestId, or with none kept, so that
        /// the game asks for a new one.
        /// </summary>
        public void Launch(string guestId = null)
        {
            Settings.GuestId = guestId;
            Settings.Apply();
            SceneManager.LoadScene(HostTables.FirstScene);
        }

        /// <summary>
        /// The preset player in the hangar, started after setUp has changed his record.
        /// </summary>
        public PlayerRecord OpenHangar(Action<PlayerRecord> setUp = null)
        {
            PlayerRecord record = Server.Players.GetOrCreate(PresetGuest);
            setUp?.Invoke(record);
            Launch(PresetGuest);
            Assert.True(WaitUntil(() => ActiveScene == "MainScreen", 20));
            Runner.RunFrame();
            return record;
        }

        /// <summary>
        /// Taps as the button would, then runs a frame, so that what it starts has begun.
        /// </summary>
        public void Tap(string line)
        {
            Runner.Execute("tap " + line);
            Runner.RunFrame();
        }

        /// <summary>
        /// What the screen command prints now.
        /// </summary>
        public string Screen()
        {
            int start = Printed.Length;
            Runner.Execute("screen");
            return Printed.Substring(start);
        }

        /// <summary>
        /// The request as the player's own game would send it, straight to the server's handlers;
        /// the answer read as the base response.
        /// </summary>
        public MsOperationResponse Send(PlayerRecord player, MsOperationRequest request)
        {
            byte[] data = request.Serialize();
            byte[] reply = request.Destination == RequestDestination.BackEnd
                ? Server.Http.Routes.Handle(request.EndPoint, data, player, request.OperationCode, request.OperationSubCode)
                : Server.Photon.Requests.Handle(request.OperationSubCode, data, player, request.OperationCode, request.OperationSubCode);
            return MsOperationResponse.Deserialize(reply);
        }

        /// <summary>
        /// The leader invites the member, who accepts.
        /// </summary>
        public Fireteam JoinTheSquadOf(PlayerRecord leader, PlayerRecord member)
        {
            Assert.True(Send(leader, new FireteamInviteRequest { UserId = leader.Player.Id.ToString(), TargetUserId = member.Player.Id.ToString() }).Success);
            Fireteam team = Server.Social.FireteamOf(leader.Player.Id.ToString());
            Assert.True(Send(member, new FireteamJoinRequest { FireteamId = team.Id, PlayerInfo = member.Player.GetShortPlayerInfo() }).Success);
            return team;
        }

        /// <summary>
        /// A Photon link signed in as the player, another player's game: it makes him online and
        /// gets what the server pushes to him.
        /// </summary>
        public TcpClient SignIn(PlayerRecord player)
        {
            var link = new TcpClient("127.0.0.1", Server.PhotonPort) { ReceiveTimeout = 5000 };
            new PhotonFrame { Kind = PhotonFrame.Authenticate, Params = new[] { player.Player.GuestId, Server.Sessions.Open(player) } }.Write(link.GetStream());
            Assert.Equal(PhotonFrame.Authenticate, PhotonFrame.Read(link.GetStream()).Kind);
            return link;
        }

        /// <summary>
        /// Runs frames until the condition holds; false when that takes more than gameSeconds, of
        /// game time and of real time both, since replies come in real time.
        /// </summary>
        public bool WaitUntil(Func<bool> condition, float gameSeconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frames = (int)(gameSeconds * 30); !condition(); frames--)
            {
                if (frames <= 0 && clock.Elapsed.TotalSeconds > gameSeconds)
                    return false;
                Runner.RunFrame();
            }
            return true;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Stop();
            Console.SetOut(_console);
            if (Directory.Exists(_dataPath))
                Directory.Delete(_dataPath, true);
        }
    }
}
