/*
 * Drives the game's start end to end through a GameStart harness: each test sets server state
 * first (settings, player records, a cached configuration), then launches as a new player, the
 * preset guest or a named guest. It then polls the active scene, the printed log or live objects
 * with WaitUntil until a condition holds or its seconds run out. The prepared state picks which
 * path the start takes: tutorial, hangar, update prompt, reconnect loop or refused initialization.
 */
using System;
using System.IO;
using MS.Data;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Network;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The start of the game, from the company logo to the hangar or the tutorial, against the
    /// server stand-in: the jobs J01-J03, the recovery from a lost link, and the failures the start
    /// must live through.
    /// </summary>
    public class StartTests : IDisposable
    {
        // Nothing listens there, so a connection is refused at once.
        private const string DeadAddress = "127.0.0.1:1";

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own
        /// harness and none shares scene or server state with another.
        /// </summary>
        private readonly GameStart _game = new GameStart();

        public void Dispose()
        {
            // xUnit calls Dispose after each test, so every harness is released even when an
            // assertion fails.
            _game.Dispose();
        }

        [Fact]
        public void Launch_StartsTheServices_ThenLoadsAppStart()
        {
            // A Launch with no guest id starts as a new player, and a single frame is all the test
            // lets pass before it checks the scene and the services' startup lines.
            _game.Launch();
            _game.Runner.RunFrame();

            Assert.Equal("AppStart", GameStart.ActiveScene);
            string printed = _game.Printed;
            Assert.Contains("AD availablility changed to: True", printed);
            Assert.Contains("[Adjust] start ADJUST_APP_TOKEN", printed);
            Assert.Contains("[DevToDev] Initialize DEVTODEV_APP_ID", printed);
            Assert.Contains("[Facebook] ActivateApp", printed);
        }

        [Fact]
        public void PresetPlayer_ReachesMainScreen_WithProfileAndWallet()
        {
            // The record is fetched, or created, before Launch, so the expected name, level and
            // currency come from the same object the server will serve.
            Player player = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player;
            _game.Launch(GameStart.PresetGuest);

            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            // The short wait lets the screen texts settle, and 'screen' then prints every text
            // object as a path: value line.
            _game.Runner.Execute("wait 0.1");
            _game.Runner.Execute("screen");
            string printed = _game.Printed;
            // Each expected line ends with \n, so a level of 10 cannot be matched by a printed
            // 100.
            Assert.Contains("Canvas/PlayerPanel/NameText: " + player.NickName + "\n", printed);
            Assert.Contains("Canvas/PlayerPanel/LevelText: " + player.Level + "\n", printed);
            Assert.Contains("Canvas/ProgressPanel/SCText: " + player.SC + "\n", printed);
            Assert.Contains("Canvas/ProgressPanel/HCText: " + player.HC + "\n", printed);
            // The file in persistentDataPath shows that the start wrote its daily data along the
            // way.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "dailydata.txt")));
        }

        [Fact]
        public void NewGuest_GetsAGuestId_AndStartsInTheTutorial()
        {
            _game.Launch();

            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainTutorial", 20));
            // A launch without a guest id must leave a non-empty GuestId stored in PlayerPrefs.
            Assert.NotEqual("", PlayerPrefs.GetString("GuestId"));
        }

        [Fact]
        public void OutdatedClient_ShowsTheUpdatePanel_AndUpdateOpensTheStore()
        {
            // Raising the server's GameVersion above the client's makes this client outdated, so
            // the start stops at the update panel.
            _game.Server.Settings.GameVersion = "2.0";
            _game.Launch(GameStart.PresetGuest);

            Assert.True(_game.WaitUntil(() => GameObject.Find("UpdateGamePanel") != null, 20));
            _game.Runner.Execute("tap AppStartController.UpdateClick");
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", _game.Printed);
            // While the update panel is up, the connection sequence must still report step 0.
            Assert.Equal(0, Object.FindObjectOfType<ConnectionManager>().GetCurrentStep());
        }

        [Fact]
        public void LostConnection_ShowsReconnecting_AndStartsOver_UntilTheServerIsBack()
        {
            _game.Launch(GameStart.PresetGuest);
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));

            // The link drops at once, but the monitor sleeps 30 s after each attempt it starts, so
            // the failed retry that shows the label, and the next one, come that much later.
            _game.Server.Stop();
            // Both parts must hold in the same poll: the scene is back at AppStart and the
            // ConnectionManager reports that it is reconnecting.
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "AppStart" && Object.FindObjectOfType<ConnectionManager>().IsReconnecting, 40));
            // One more frame lets the reconnecting label be enabled before it is read.
            _game.Runner.RunFrame();
            Assert.True(GameObject.Find("ReconnectingText").GetComponent<Text>().enabled);
            Assert.Equal("INITIALIZING...", GameObject.Find("StatusText").GetComponent<Text>().text);

            // Once the server is back, a later retry has to carry the start through to MainScreen
            // again within 40 s.
            _game.StartServer();
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 40));
        }

        [Fact]
        public void RefusedInitialization_StopsTheStart_WithTheServerMessage()
        {
            // The server can't write this player, so its Initialization handler fails.
            _game.Server.Players.GetOrCreate("unwritable-guest").Player.NickName = null;
            _game.Launch("unwritable-guest");

            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Exception: Exception: Value cannot be null"), 20));
            Assert.Null(GameContext.Instance.Player);
            // After the failed Initialization no player is set, and the sequence must stay at step
            // 4 in AppStart.
            Assert.Equal(4, Object.FindObjectOfType<ConnectionManager>().GetCurrentStep());
            Assert.Equal("AppStart", GameStart.ActiveScene);
        }

        [Fact]
        public void FailedStorageUpdate_Disconnects()
        {
            _game.Launch(GameStart.PresetGuest);
            _game.Runner.RunFrame();
            var net = Object.FindObjectOfType<NetworkManager>();
            // Once the profile has come, the backend answers no more.
            net.RegisterProgressHandler(MsProgressOperationSubCode.Initialization, r => net.SetActiveConfiguration(new RegionConfiguration { BackEndAddress = "http://" + DeadAddress }), callOnce: true);

            // The log names the failed operation by its sub-code. After that the link must be down
            // and the manager must be reconnecting.
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Operation " + MsProgressOperationSubCode.GetCurrentStorageVersion + " failed"), 20));
            Assert.False(PhotonNetwork.connectedAndReady);
            Assert.True(Object.FindObjectOfType<ConnectionManager>().IsReconnecting);
        }

        [Fact]
        public void CachedConfigurationOfAnotherVersion_IsIgnored()
        {
            // The cached configuration points only at the refusing address, so reaching MainScreen
            // shows that a cache with another Version is not used.
            ConnectionManager.ServerConfig = new RegionConfiguration { Version = "0.9", BackEndAddress = "http://" + DeadAddress, ServerAddress = DeadAddress };
            _game.Launch(GameStart.PresetGuest);

            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
        }
    }
}
