using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.SceneManagement;
using WarWings.Context;
using WarWings.Host;

namespace WarWings.Tests
{
    /// <summary>
    /// The game joined as the start joins it, against the server stand-in on free ports, in a fresh
    /// engine and data folder. Standard output is kept in Printed while it lives.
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
            Settings = HostSettings.Parse(new[] { "--router", "http://127.0.0.1:" + Server.HttpPort, "--data", _dataPath });
            Settings.Apply();
            HostTables.Fill();
            Runner = new CommandRunner(Output);

            // The context outlives a test and can't be made again; ResetGame would also load AppStart.
            GameContext.Instance.Player = null;
            GameContext.Instance.MatchContext = null;
            GameContext.Instance.Fireteam = new List<FireteamMember>();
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
