/*
 * Drives the game from the hangar through mode choice, squad picking and the lobby into a match,
 * with GameStart tapping controls, reading screen lines and, in squad tests, signing in a second
 * player over a TcpClient that writes and reads PhotonFrame messages and sends server requests.
 * GameContext.Instance is shared across tests, so the mode and map are reset before each hangar
 * opens and again on Dispose. Requests, scene loads and countdowns take game time, so tests move
 * on by polling WaitUntil on the screen, the active scene or the printed log. Helpers pick planes
 * by tile index and read lobby rows by nickname.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using ExitGames.Client.Photon;
using GameServer;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using Xunit;

namespace WarWings.Tests
{
    /// <summary>
    /// The match set-up jobs from the start: choosing the mode and map (J32), collecting the
    /// mode's income (J33), picking the squad of planes (J34), the squad screen (J41, J42), finding
    /// a match (J43) and leaving the lobby (J44); then the rules they rest on. The preset player
    /// has Sparrow (player plane 101) and Hawk (102); unless a test says otherwise, every tutorial
    /// step is passed, so the team match tile plays SinglePlay and asks for both planes.
    /// </summary>
    public class MatchSetupTests : IDisposable
    {
        /// <summary>
        /// Path prefixes of the mode tiles, the hangar's squad panel and the lobby screen.
        /// </summary>
        private const string Chooser = "Canvas/Panels/ChooseGameMode/LevelItems/LevelItem(Clone)/";
        private const string Squad = "Canvas/Panels/SquadPanel/";
        private const string Lobby = "Canvas/WholePanel/";

        /// <summary>
        /// xUnit builds a new instance for each test, so each one gets its own game.
        /// </summary>
        private readonly GameStart _game = new GameStart();
        /// <summary>
        /// The server's Player, set in OpenHangar's callback.
        /// </summary>
        private Player _player;

        public void Dispose()
        {
            // Resets before disposing so a mode chosen here doesn't stay in the shared context.
            ResetTheMode();
            _game.Dispose();
        }

        [Fact]
        public void ChooseMode_ShowsATileAMap_AndATileSetsTheModeAndMap()
        {
            OpenHangar();
            _game.Tap("MainMenuController.OpenChooseModePanel");
            string screen = _game.Screen();
            // Tiles list team battle with its map, Desert, then deathmatch, and the hangar shows
            // team battle, which ResetTheMode set.
            Assert.Contains(Chooser + "GameModeName: Team battle\n" + Chooser + "MapName: Desert\n" + Chooser + "GameModeName: Deathmatch\n", screen);
            Assert.Contains("Canvas/GameModeName: Team battle\n", screen);

            // #2 taps the second tile, deathmatch, and the tap also closes the chooser.
            _game.Tap("ChooseLevelItemScript#2.GameModeClick");
            screen = _game.Screen();
            Assert.Contains("Canvas/GameModeName: Deathmatch\n", screen);
            Assert.DoesNotContain(Chooser, screen);
            Assert.Equal(GameMode.DeathMatch, GameContext.Instance.GameMode);
            Assert.Equal("desertdm", GameContext.Instance.MapName);
            // The map is also stored in PlayerPrefs under mapName.
            Assert.Equal("desertdm", PlayerPrefs.GetString("mapName"));
        }

        [Fact]
        public void CollectIncome_PaysTheTokens_RestartsTheTimer_AndIsRefusedUntilItHasBuiltUp()
        {
            OpenHangar(p => p.Level = 3);
            _game.Tap("MainMenuController.OpenChooseModePanel");
            Assert.Contains(Chooser + "GetCurrencyPanel/PriceText: 5\n", _game.Screen());

            // The collected income fills the small box counter to 10 of 10.
            _game.Tap("ChooseLevelItemScript.GetCurrencyClick");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/SmallBoxText: 10/10\n"), 5));
            // Just over a second passes, so the timer reads one second under the hour.
            _game.Runner.Execute("wait 1.1");
            string screen = _game.Screen();
            Assert.Contains(Chooser + "TimerText: 00:59:59\n", screen);
            Assert.Equal(1, screen.Split('\n').Count(l => l.StartsWith(Chooser + "GetCurrencyPanel/")));
            // The first income's timer restarts at 3600 seconds while the second stays at 0.
            Assert.Equal(3600, GameContext.Instance.GameModeIncomes[0].RemainingSeconds);
            Assert.Equal(0, GameContext.Instance.GameModeIncomes[1].RemainingSeconds);

            _game.Tap("ChooseLevelItemScript.GetCurrencyClick");
            // A second collect is refused by the server, and its error reaches the printed log.
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("GetGameModeIncomeResponse error: The income of game parameters 1 is still building up"), 5));
            // Still 10, so the refused collect paid nothing.
            Assert.Equal(10u, _player.Wallet.GetAvailableQuantity(3));
        }

        [Fact]
        public void SquadPanel_PicksThePlane_AndGoLoadsTheLobby()
        {
            // With the tutorial at Main, one plane is enough to go, as the single pick below
            // shows.
            OpenHangar(p => p.TutorialStatus = TutorialStep.Main);
            _game.Tap("MainMenuController.onGoClicked");
            string screen = _game.Screen();
            Assert.Contains(Squad + "ButtonGo/Text: Go!\n", screen);
            Assert.Contains(Squad + "PlayerPlanes/PlaneItem(Clone)/PlaneName: sparrow\n", screen);
            Assert.Contains(Squad + "SelectedPlanes/EmptySlot(Clone)/Label: EMPTY\n", screen);

            // The untagged tile is the first one, Sparrow's.
            _game.Tap("PlanesCollectionItem.OnClick");
            screen = _game.Screen();
            Assert.Contains(Squad + "SelectedPlanes/SelectedPlane(Clone)/Label: PLANE\n", screen);
            Assert.DoesNotContain(Squad + "SelectedPlanes/EmptySlot", screen);

            _game.Tap("SquadPanelScript.OnGoClick");
            // Go loads the lobby scene at once, and the match context holds the picked player
            // plane id.
            Assert.Equal("LobbyScreen", GameStart.ActiveScene);
            Assert.Equal(new[] { 101 }, GameContext.Instance.MatchContext.PlanesSelectedForFight.Select(p => p.Id));
        }

        [Theory]
        [InlineData("tap MainMenuController.onGoClicked", "SquadPanelScript.OnGoClick")]
        [InlineData("scene SquadScreen", "SquadScreenController.OnGoClick")]
        public void TwoPlanesOfOneModel_ArePickedEachOnce_EachOnItsOwnTile(string openTheSquad, string go)
        {
            // In the hangar's squad panel and on the squad screen.
            OpenHangar(p => p.Planes.Add(PlayerPlane(p, p.Planes[0].PlaneId)));
            _game.Runner.Execute(openTheSquad);
            // Tiles are picked out of order, #3 first, and the fight list keeps the pick order:
            // 103, 101, 102.
            _game.Tap("PlanesCollectionItem#3.OnClick");
            _game.Tap("PlanesCollectionItem.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            // Every tile is checked, so each of the two Sparrows has its own tile.
            Assert.All(UnityEngine.Object.FindObjectsOfType<PlanesCollectionItem>(), tile => Assert.True(tile.IsChecked));

            _game.Tap(go);
            Assert.Equal("LobbyScreen", GameStart.ActiveScene);
            Assert.Equal(new[] { 103, 101, 102 }, GameContext.Instance.MatchContext.PlanesSelectedForFight.Select(p => p.Id));
        }

        [Fact]
        public void AMode_AsksForItsMaxPlanesCount_OrEveryPlaneOwnedBelowIt()
        {
            OpenHangar();
            // The deathmatch button sets the mode and opens the squad panel, which asks for 2
            // planes, both of those owned.
            _game.Tap("MainMenuController.OnDmButtonClick");
            _game.Tap("PlanesCollectionItem.OnClick");
            // One plane is refused with a message, and the scene stays MainScreen.
            _game.Tap("SquadPanelScript.OnGoClick");
            Assert.Contains(Squad + "BadPlanesCount/Panel/Text: Choose 2 planes for the battle\n", _game.Screen());
            Assert.Equal("MainScreen", GameStart.ActiveScene);

            _game.Tap("PlanesCollectionItem#2.OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            Assert.Equal("LobbyScreen", GameStart.ActiveScene);
            Assert.Equal(GameMode.DeathMatch, GameContext.Instance.GameMode);
        }

        [Fact]
        public void APlaneUnderRepair_IsNotPicked_AndShowsTheRepairMessage()
        {
            // Hawk has 300 seconds of repair left.
            OpenHangar(p => p.Planes[1].RepairSecondsRemaining = 300);
            _game.Tap("MainMenuController.onGoClicked");
            // Tapping Hawk's tile shows the repair message in place of a pick.
            _game.Tap("PlanesCollectionItem#2.OnClick");
            string screen = _game.Screen();
            Assert.Contains("Canvas/PlaneIsRepairingMessage/Panel/PlaneName: Hawk\n", screen);
            Assert.Contains("Canvas/PlaneIsRepairingMessage/Panel/TimerText: 00:0", screen);
            Assert.DoesNotContain(Squad + "SelectedPlanes/SelectedPlane", screen);
        }

        [Fact]
        public void SquadScreen_ThreePlanesAndGo_ReachTheLobby()
        {
            // A third plane, data set plane 4, numbered 103.
            OpenHangar(p => p.Planes.Add(PlayerPlane(p, 4)));
            // The squad screen asks for 3 planes, so two are refused.
            _game.Runner.Execute("scene SquadScreen");
            _game.Tap("PlanesCollectionItem.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            _game.Tap("SquadScreenController.OnGoClick");
            Assert.Contains("Canvas/BadPlanesCount/Panel/Text: SELECT 3 PLANES\n", _game.Screen());

            _game.Tap("PlanesCollectionItem#3.OnClick");
            Assert.Equal(3, _game.Screen().Split('\n').Count(l => l == "Canvas/SelectedPlanes/SelectedPlane(Clone)/Label: PLANE"));
            _game.Tap("SquadScreenController.OnGoClick");
            Assert.Equal("LobbyScreen", GameStart.ActiveScene);
            Assert.Equal(3, GameContext.Instance.MatchContext.PlanesSelectedForFight.Count);
        }

        [Fact]
        public void SquadScreen_Buttons_LoadTheirScenes()
        {
            OpenHangar();
            // Each button is tapped from a freshly loaded squad screen.
            foreach (var (button, scene) in new[] { ("OnBackClick", "MainScreen"), ("OnBanksClicked", "BankScreen"), ("OnSettingsClicked", "SettingsScreen"), ("OnPlayWithFriendsClick", "CreateJoinRoomScreen") })
            {
                _game.Runner.Execute("scene SquadScreen");
                _game.Tap("SquadScreenController." + button);
                Assert.Equal(scene, GameStart.ActiveScene);
            }
        }

        [Fact]
        public void Lobby_ListsThePlayersAndBots_CountsDown_ThenTheMapAndItsScreenShowTheSpawnPanel()
        {
            OpenHangar();
            // Picks both planes for a team battle on desert.
            GoToTheLobby();
            // The countdown line appears once the room is filled, and only its leading digits are
            // checked.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "CountdownTimer: 00:0"), 10));
            string screen = _game.Screen();
            // The local player is Pilot1, with bots filling each side to three.
            Assert.Equal(new[] { "Pilot1", "Bot2", "Bot3" }, Rows(screen, Lobby + "TeamMatchPanel/MyTeamPanel/"));
            Assert.Equal(new[] { "Bot4", "Bot5", "Bot6" }, Rows(screen, Lobby + "TeamMatchPanel/TheirTeamPanel/"));

            // Allows up to 30 seconds for the countdown, the map load and a spawn panel that lists
            // Sparrow.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/SpawnGUI/SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/PlaneName: Sparrow\n"), 30));
            Assert.Equal("desert", GameStart.ActiveScene);
            Assert.NotNull(GameObject.Find("GamePlayMediator").GetComponent<TeamMatchController>());
            Assert.Equal(2, GameObject.Find("HangarsTeamA").transform.childCount);
            // No exception was printed along the way.
            Assert.DoesNotContain("Exception", _game.Printed);
        }

        [Fact]
        public void DeathMatch_ListsEveryoneInOnePanel_AndLoadsItsMapAndScreen()
        {
            OpenHangar();
            _game.Tap("MainMenuController.OnDmButtonClick");
            // Deathmatch has already opened the squad panel, so GoToTheLobby only picks the two
            // planes.
            GoToTheLobby(2);
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "CountdownTimer: 00:0"), 10));
            // All six are listed in one panel, with no teams.
            Assert.Equal(new[] { "Pilot1", "Bot2", "Bot3", "Bot4", "Bot5", "Bot6" }, Rows(_game.Screen(), Lobby + "DeathMatchPanel/AllPlayerPanel/"));

            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/SpawnGUI/SpawnPlanePanel/"), 30));
            Assert.Equal("desertdm", GameStart.ActiveScene);
            Assert.NotNull(GameObject.Find("GamePlayMediator").GetComponent<DeathmatchController>());
            Assert.DoesNotContain("Exception", _game.Printed);
        }

        [Fact]
        public void LeavingTheLobby_LeavesTheRoom_AndReturnsToTheHangar()
        {
            OpenHangar();
            GoToTheLobby();
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "CountdownTimer: 00:0"), 10));

            _game.Tap("LobbyScreenController.OnBackClick");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 5));
            // The server sees Photon user 1, the preset player, back in the hangar.
            Assert.Equal(PlayerStatus.InHangar, _game.Server.Photon.StatusOf("1"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ASquadMember_WaitsForTheLeader_ThenFollowsHimIntoHisRoom_AndLeavingStartsOver(bool leaderInARoomFirst)
        {
            OpenHangar();
            // A second player signs in over its own link and leads a squad that the preset guest
            // joins.
            PlayerRecord leader = _game.Server.Players.GetOrCreate("leader-guest");
            using (TcpClient link = _game.SignIn(leader))
            {
                _game.JoinTheSquadOf(leader, _game.Server.Players.GetOrCreate(GameStart.PresetGuest));
                // Two fireteam members show that the join has reached the game.
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));

                _game.Tap("MainMenuController.onGoClicked");
                // As a member, the Go button reads Ready.
                Assert.Contains(Squad + "ButtonGo/Text: Ready\n", _game.Screen());
                _game.Tap("PlanesCollectionItem.OnClick");
                _game.Tap("PlanesCollectionItem#2.OnClick");
                _game.Tap("SquadPanelScript.OnGoClick");
                // The member's own entry, user 1, has to be marked ready.
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Single(m => m.CurrentPhotonUserId == "1").IsReady, 5));
                _game.Runner.Execute("wait 1");
                // Still in the hangar, waiting for the leader.
                Assert.Contains(Squad + "ButtonGo/Text: Waiting for 1 more\n", _game.Screen());
                Assert.Equal("MainScreen", GameStart.ActiveScene);

                // The leader's room join, written before or after he reports ready depending on
                // the case.
                var room = new PhotonFrame { Kind = PhotonFrame.JoinRandomRoom, Params = new[] { "1", "2", "Pilot2", "leader-guest", "1", "201", "1" } };
                if (leaderInARoomFirst)
                    room.Write(link.GetStream());
                // The leader, user 2, reports ready for team play, which takes the member to the
                // lobby.
                Assert.True(_game.Send(leader, new PlayerIsReadyToStartMatchRequest { UserId = "2", GameMode = GameMode.TeamPlay }).Success);
                Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "LobbyScreen", 5));
                if (!leaderInARoomFirst)
                {
                    // Ready before he has a room, he is in none when the member's lobby looks.
                    Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Friend list updated"), 10));
                    // Only now does the leader enter a room.
                    room.Write(link.GetStream());
                }
                Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "CountdownTimer: 00:0"), 15));
                // The leader is listed first, then the member, then one bot.
                Assert.Equal(new[] { "Pilot2", "Pilot1", "Bot3" }, Rows(_game.Screen(), Lobby + "TeamMatchPanel/MyTeamPanel/"));

                _game.Tap("LobbyScreenController.OnBackClick");
                // Leaving as a member goes back to AppStart, not the hangar.
                Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "AppStart", 5));
            }
        }

        [Fact]
        public void ASquadLeader_OpensARoomForTheSquad_ThatWaitsForTheMember()
        {
            OpenHangar();
            // Here the preset guest leads and member-guest joins.
            PlayerRecord member = _game.Server.Players.GetOrCreate("member-guest");
            using (TcpClient link = _game.SignIn(member))
            {
                _game.JoinTheSquadOf(_game.Server.Players.GetOrCreate(GameStart.PresetGuest), member);
                // The member reports ready before the leader goes.
                Assert.True(_game.Send(member, new PlayerIsReadyToStartMatchRequest { UserId = "2" }).Success);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count(m => m.IsReady) == 1, 5));

                _game.Tap("MainMenuController.onGoClicked");
                _game.Tap("PlanesCollectionItem.OnClick");
                _game.Tap("PlanesCollectionItem#2.OnClick");
                _game.Tap("SquadPanelScript.OnGoClick");
                Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "LobbyScreen", 5));
                Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "TeamMatchPanel/MyTeamPanel/"), 10));
                string screen = _game.Screen();
                // Alone in the room, the leader's lobby is still searching for players.
                Assert.Contains(Lobby + "CountdownTimer: Searching for players...\n", screen);
                Assert.Equal(new[] { "Pilot1" }, Rows(screen, Lobby + "TeamMatchPanel/MyTeamPanel/"));

                // The member's link asks where user 1 is, and the reply's third parameter names
                // the room.
                new PhotonFrame { Kind = PhotonFrame.FindFriends, Params = new[] { "1" } }.Write(link.GetStream());
                string room = NextFrame(link, PhotonFrame.FindFriends).Params[2];
                // The member joins that room, which ends the search.
                new PhotonFrame { Kind = PhotonFrame.JoinRoom, Params = new[] { room, "1", "Pilot2", "member-guest", "1", "201" } }.Write(link.GetStream());
                Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Lobby + "CountdownTimer: 00:0"), 10));
                Assert.Equal(new[] { "Pilot1", "Pilot2", "Bot3" }, Rows(_game.Screen(), Lobby + "TeamMatchPanel/MyTeamPanel/"));
            }
        }

        /// <summary>
        /// The hangar of the preset player, set up on the server before the start.
        /// </summary>
        private void OpenHangar(Action<Player> setUp = null)
        {
            // Reset before opening, so a mode another test left in the shared context can't carry
            // over.
            ResetTheMode();
            _game.OpenHangar(r =>
            {
                _player = r.Player;
                // uint.MaxValue sets every bit, so each tutorial step counts as passed.
                _player.TutorialStatus = (TutorialStep)uint.MaxValue;
                setUp?.Invoke(_player);
            });
        }

        /// <summary>
        /// The context outlives a test, and the mode and map chosen in one would be the next one's.
        /// </summary>
        private static void ResetTheMode()
        {
            GameContext.Instance.GameMode = GameMode.TeamPlay;
            GameContext.Instance.MapName = "desert";
        }

        /// <summary>
        /// Opens the squad panel unless it is open, picks this many planes and goes.
        /// </summary>
        private void GoToTheLobby(int planes = 2)
        {
            // Only taps Go in the hangar when the squad panel isn't already open, as it is after
            // OnDmButtonClick.
            if (!_game.Screen().Contains(Squad))
                _game.Tap("MainMenuController.onGoClicked");
            // Picks tiles #1 to #planes in order.
            for (int i = 1; i <= planes; i++)
                _game.Tap("PlanesCollectionItem#" + i + ".OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            // Go must load the lobby at once.
            Assert.Equal("LobbyScreen", GameStart.ActiveScene);
        }

        private PlayerPlane PlayerPlane(Player player, int planeId)
        {
            PlayerPlane plane = _game.Server.Data.Storage.AssemblePlayerPlane(player.Id, planeId, true);
            // After the preset player's 101 and 102, the next plane is numbered 103.
            plane.Id = player.Id * 100 + player.Planes.Count + 1;
            return plane;
        }

        /// <summary>
        /// The nicknames of the lobby rows under this path, in order.
        /// </summary>
        private static string[] Rows(string screen, string path)
        {
            const string Row = "LobbyPlayerLine(Clone)/PlayerNickname: ";
            // Keeps the lines under path that hold a nickname and returns the text after the
            // prefix, in screen order; the array is empty when there are none.
            return screen.Split('\n').Where(l => l.StartsWith(path + Row)).Select(l => l.Substring(path.Length + Row.Length)).ToArray();
        }

        private static PhotonFrame NextFrame(TcpClient link, byte kind)
        {
            PhotonFrame frame;
            // Reads frames off the link and drops them until one of the wanted kind comes; it
            // blocks while none arrives.
            while ((frame = PhotonFrame.Read(link.GetStream())).Kind != kind)
            {
            }

            return frame;
        }
    }
}
