/*
 * Runs the lobby screen: it gets the player into a network room, shows who else is waiting, and
 * loads the match scene once the room's game starts. AdditionalAwake subscribes to the network
 * manager's events and starts a JoinRoom coroutine that makes one join attempt per second. Solo
 * players and fireteam leaders ask for a random room; other fireteam members look up the leader
 * and join the leader's room through FriendListUpdated. The _isJoining and _isJoined flags are
 * shared by that loop and the event handlers, so a new attempt is only made after the last one has
 * been resolved. Room data and countdown events then drive the panels, the player lines and the
 * timer, while leaving the room sends the player back out of the lobby.
 */
using MS.Data;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WarWings.Context;
using WarWings.Controls;
using WarWings.Helpers;
using WarWings.Levels;
using WarWings.Mediators;

namespace WarWings.Controllers
{
    /// <summary>
    /// Handlers are registered in AdditionalAwake and removed in OnDestroy, so they stay registered
    /// for the controller's whole lifetime.
    /// </summary>
    public class LobbyScreenController : ControllerBase<LobbyScreenMediator>
    {
        /// <summary>
        /// Set when a loop tick makes a join attempt. It is cleared by joinedRoom, joinFailed,
        /// leftRoom, or by FriendListUpdated when the leader is not in a room, and while it is set
        /// every tick skips.
        /// </summary>
        private bool _isJoining;
        /// <summary>
        /// Set only by joinedRoom and cleared by joinFailed and leftRoom.
        /// </summary>
        private bool _isJoined;

        protected override void AdditionalAwake()
        {
            Mediator.NetworkManager.OnJoinRoomEvent.Subscribe(joinedRoom);
            Mediator.NetworkManager.OnLeftRoomEvent.Subscribe(leftRoom);
            Mediator.NetworkManager.OnJoinRoomFailedEvent.Subscribe(joinFailed);
            Mediator.NetworkManager.OnFriendListUpdatedEvent.Subscribe(FriendListUpdated);

            // Both handlers receive raw event bytes and deserialize them themselves.
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.GetGameDataEvent, RoomData);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.CountdownEvent, CountDownData);

            Mediator.CountdownTimer.text = Mediator.Localize("searching_for_players");

            Mediator.NetworkManager.OnConnectToMasterEvent.Subscribe(onconnectedToMaster);

            GameContext.Instance.SendAnalyticsEvent(Stat.GetLobbyScreenOpenedEvent(GameContext.Instance.Player));

            // The coroutine is started by its string name so that joinedRoom and leftRoom can stop
            // it with StopCoroutine("JoinRoom").
            StartCoroutine("JoinRoom");
        }

        /// <summary>
        /// Handles the friend-list result that FindFriends asked for on behalf of a fireteam member
        /// who is not the leader.
        /// </summary>
        private void FriendListUpdated()
        {
            MyLogger.Log("Friend list updated...");
            var friends = PhotonNetwork.Friends;
            if (friends == null || friends.Count == 0)
            {
                // An empty or null list throws here rather than clearing _isJoining.
                throw new System.Exception("Friend list is empty");
            }
            // Only the first entry is read, which matches the single leader id passed to
            // FindFriends. If the leader is offline or not yet in a room, nothing is joined here,
            // and the next JoinRoom tick looks him up again.
            if (friends[0].IsOnline && friends[0].IsInRoom)
            {
                var roomName = friends[0].Room;
                MyLogger.Log($"Joining room {roomName}");
                // Besides the room name, this passes the leader's name, the player's own nickname,
                // guest id and level, and the ids of the planes chosen for the fight.
                Mediator.NetworkManager.JoinRoom(roomName, friends[0].Name, GameContext.Instance.Player.NickName,
                                                 GameContext.Instance.Player.GuestId, GameContext.Instance.Player.Level,
                                                 GameContext.Instance.MatchContext.PlanesSelectedForFight.Select(p => p.Id).ToList());
            }
            else
            {
                // Clearing the flag lets the next loop tick start a fresh lookup.
                _isJoining = false;
            }
        }

        /// <summary>
        /// Waits one second and then sends a lookup for the single leader id. If
        /// PhotonNetwork.FindFriends returns false, it starts a new copy of itself, which waits
        /// another second, and it keeps doing so until a call returns true.
        /// </summary>
        private IEnumerator FindFriends(string leaderId)
        {
            MyLogger.Log("Find friends launched...");
            yield return new WaitForSeconds(1);
            if (PhotonNetwork.FindFriends(new[] { leaderId }))
            {
                yield break;
            }
            MyLogger.LogWarning("No leader found, restarting search in 1 second...");
            StartCoroutine(FindFriends(leaderId));
        }

        /// <summary>
        /// Only asks to leave the room; the move to another screen happens in leftRoom when
        /// OnLeftRoomEvent fires.
        /// </summary>
        public void OnBackClick()
        {
            PlayUISound();
            Mediator.NetworkManager.LeaveRoom();
        }

        /// <summary>
        /// Loads the spawn scene directly and does not touch the room or the join state.
        /// </summary>
        public void NextScreenTemp()
        {
            SceneManager.LoadScene(SceneController.SpawnScene);
        }

        /// <summary>
        /// Runs until joinedRoom or leftRoom stops it. Each one-second tick either skips because of
        /// the flags or makes one join attempt.
        /// </summary>
        private IEnumerator JoinRoom()
        {
            MyLogger.Log("Starting Join Room coroutine...");
            while (true)
            {
                yield return new WaitForSeconds(1);
                MyLogger.Log($"Join iteration: _isJoining = {_isJoining} _isJoined = {_isJoined}");
                if (_isJoining) continue;
                if (_isJoined) continue;
                _isJoining = true;

                var isFireteamPlay = false;
                var isLeader = false;
                var leaderId = string.Empty;
                var invitedIds = new string[0];

                // If no fireteam member is marked as leader, leaderId stays empty and isLeader
                // stays false.
                var leader = GameContext.Instance.Fireteam.FirstOrDefault(m => m.IsLeader);

                if (leader != null)
                {
                    leaderId = leader.CurrentPhotonUserId;
                    // The player counts as leader only when the leader entry's Photon user id is
                    // the player's own.
                    if (leaderId.Equals(Mediator.NetworkManager.PhotonUserId))
                    {
                        isLeader = true;
                    }
                }
                if (GameContext.Instance.IsFireteamPlay())
                {
                    isFireteamPlay = true;
                }
                if (isLeader)
                {
                    // Lists every member except the leader. For a fireteam of three, that is the
                    // two other members' ids.
                    invitedIds = GameContext.Instance.Fireteam
                        .Where(m => m.CurrentPhotonUserId != leaderId)
                        .Select(m => m.CurrentPhotonUserId)
                        .ToArray();
                }

                if (isFireteamPlay && isLeader)
                {
                    // Reserves room for the whole fireteam: the member count is cast to byte, for
                    // example 3, and the invited ids are passed, or null when the leader is the
                    // only member.
                    Mediator.NetworkManager.JoinRandomRoom(GameContext.Instance.GameMode, GameContext.Instance.Player.NickName, GameContext.Instance.Player.GuestId, GameContext.Instance.Player.Level, GameContext.Instance.MatchContext.PlanesSelectedForFight.Select(p=>p.Id).ToList(),
                                (byte)GameContext.Instance.Fireteam.Count(), invitedIds.Length > 0 ? invitedIds : null);
                }
                else if (isFireteamPlay && !isLeader)
                {
                    // A non-leader makes no room request of its own. The join happens later in
                    // FriendListUpdated, once the leader has been found in a room.
                    StartCoroutine(FindFriends(leaderId));
                }
                else if (!isFireteamPlay)
                {
                    // A solo player asks for a random room with a count of 1.
                    Mediator.NetworkManager.JoinRandomRoom(GameContext.Instance.GameMode, GameContext.Instance.Player.NickName, GameContext.Instance.Player.GuestId, GameContext.Instance.Player.Level, GameContext.Instance.MatchContext.PlanesSelectedForFight.Select(p=>p.Id).ToList(),
                                1);
                }
            }
        }

        private void PlayUISound()
        {
        }

        /// <summary>
        /// Clearing both flags makes the next loop tick try again.
        /// </summary>
        private void joinFailed()
        {
            _isJoining = false;
            _isJoined = false;
        }

        /// <summary>
        /// The loop is stopped first so that no new join attempt starts while the screen is being
        /// left.
        /// </summary>
        private void leftRoom()
        {
            StopCoroutine("JoinRoom");
            _isJoined = false;
            _isJoining = false;
            if (GameContext.Instance.IsFireteamPlay())
            { 
                // Fireteam play resets the game context instead of loading the main screen.
                GameContext.ResetGame();
            }
            else
            {
                SceneManager.LoadScene(SceneController.MainScreenScene);
            }
        }

        /// <summary>
        /// Handles each game data event: it stores the game parameters, shows the panel for the
        /// mode, rebuilds the player lines, sets the countdown text, and loads the map when the
        /// game has started.
        /// </summary>
        private void RoomData(byte[] data)
        {
            var roomData = MS.Data.DTO.Request.Events.RoomDataEvent.Deserialize(data);
            GameContext.Instance.SetGameParameters(roomData.GameParameters);
            // Free-for-all modes show DeathMatchPanel, team modes show TeamMatchPanel, and any
            // other mode throws.
            switch (roomData.GameParameters.Mode)
            {
                case GameMode.DeathMatch:
                case GameMode.DeathMatchWithBoosters:
                case GameMode.ffa_rounds:
                    if (!Mediator.DeathMatchPanel.activeSelf)
                    {
                        Mediator.DeathMatchPanel.SetActive(true);
                    }
                    if (Mediator.TeamMatchPanel.activeSelf)
                    {
                        Mediator.TeamMatchPanel.SetActive(false);
                    }
                    break;
                case GameMode.TeamPlay:
                case GameMode.tdm_rounds:
                case GameMode.tdm_tickets:
                    if (Mediator.DeathMatchPanel.activeSelf)
                    {
                        Mediator.DeathMatchPanel.SetActive(false);
                    }
                    if (!Mediator.TeamMatchPanel.activeSelf)
                    {
                        Mediator.TeamMatchPanel.SetActive(true);
                    }
                    break;
                default:
                    throw new System.Exception("Unknown game mode " + roomData.GameParameters.Mode);
            }

            if (roomData.GameParameters.Players != null)
            {
                // Looks up the player's own entry by Photon user id and stores its unique index,
                // spawn point and team in the game context.
                var me = roomData.GameParameters.Players.Where(p => p.PlayerGameId == Mediator.NetworkManager.PhotonUserId).FirstOrDefault();
                if (me != null)
                {
                    GameContext.Instance.SetMyParameters(me.PlayerUniqueIndex, me.SpawnPoint, me.Team);
                }
            }

            // Player lines are rebuilt only while the room is in the lobby or counting down.
            if (roomData.GameParameters.GameStatus == GameStatus.InLobby || roomData.GameParameters.GameStatus == GameStatus.Countdown)
            {
                // Unlike the lookup above, this one reads Players without checking it for null
                // first.
                var me = roomData.GameParameters.Players.FirstOrDefault(p => p.PlayerGameId == Mediator.NetworkManager.PhotonUserId);

                if (me != null)
                {
                    switch (roomData.GameParameters.Mode)
                    {
                        case GameMode.DeathMatch:
                        case GameMode.DeathMatchWithBoosters:
                        case GameMode.ffa_rounds:
                            // Old lines are destroyed first so that repeated events do not add
                            // duplicate lines.
                            foreach (Transform child in Mediator.AllPlayerPanel.transform)
                            {
                                Destroy(child.gameObject);
                            }

                            foreach (var player in roomData.GameParameters.Players)
                            {
                                var lineObject = Instantiate(Mediator.lobbyPlayerLine);
                                // Passing false means the line keeps its prefab's local layout
                                // under the panel instead of keeping its world position.
                                lineObject.transform.SetParent(Mediator.AllPlayerPanel.transform, false);
                                var playerLine = lineObject.GetComponent<LobbyPlayerLine>();
                                // The last SetInfo argument is false for the player's own line and
                                // true for every other player.
                                if (player.PlayerGameId == me.PlayerGameId)
                                {
                                    playerLine.SetInfo(Mediator, player.NickName, player.Level, player.PlayerPlanesIds, false);
                                }
                                else
                                {
                                    playerLine.SetInfo(Mediator, player.NickName, player.Level, player.PlayerPlanesIds, true);
                                }
                            }
                            break;
                        case GameMode.TeamPlay:
                        case GameMode.tdm_rounds:
                        case GameMode.tdm_tickets:
                            // Players are split by comparing each one's Team with the player's own
                            // team. Own-team lines get false as the last SetInfo argument, and the
                            // other team's lines get true.
                            var myTeam = roomData.GameParameters.Players.Where(p=>p.Team == me.Team);
                            var otherTeam = roomData.GameParameters.Players.Where(p=>p.Team != me.Team);
                            foreach (Transform child in Mediator.MyTeamPanel.transform)
                            {
                                Destroy(child.gameObject);
                            }

                            foreach (Transform child in Mediator.TheirTeamPanel.transform)
                            {
                                Destroy(child.gameObject);
                            }

                            foreach (var player in myTeam)
                            {
                                var lineObject = Instantiate(Mediator.lobbyPlayerLine);
                                lineObject.transform.SetParent(Mediator.MyTeamPanel.transform, false);
                                lineObject.GetComponent<LobbyPlayerLine>().SetInfo(Mediator, player.NickName, player.Level, player.PlayerPlanesIds, false);
                            }
                            foreach (var player in otherTeam)
                            {
                                var lineObject = Instantiate(Mediator.lobbyPlayerLine);
                                lineObject.transform.SetParent(Mediator.TheirTeamPanel.transform, false);
                                lineObject.GetComponent<LobbyPlayerLine>().SetInfo(Mediator, player.NickName, player.Level, player.PlayerPlanesIds, true);
                            }
                            break;
                        default:
                            throw new System.Exception("Unknown game mode " + roomData.GameParameters.Mode);
                    }
                }
                else
                {
                    MyLogger.LogWarning("Me is null in roomdata");
                }
            }

            // In the lobby state the timer shows the searching text. In the countdown state the
            // text is left to CountDownData. Any other state hides the timer.
            if (roomData.GameParameters.GameStatus == GameStatus.InLobby)
            {
                Mediator.CountdownTimer.text = Mediator.Localize("searching_for_players");
                Mediator.CountdownTimer.enabled = true;
            }
            else if (roomData.GameParameters.GameStatus == GameStatus.Countdown)
            {
            }
            else
            {
                Mediator.CountdownTimer.enabled = false;
            }

            if (roomData.GameParameters.GameStatus == GameStatus.Started)
            {
                // The map to load is named in the room's MapData.
                StartCoroutine(LoadYourAsyncScene(roomData.GameParameters.MapData.Name));
            }
        }

        /// <summary>
        /// Hides the lobby panels, shows either the tutorial or a loading panel, and then waits one
        /// frame at a time until the map scene has finished loading.
        /// </summary>
        private IEnumerator LoadYourAsyncScene(string sceneName)
        {
            Mediator.WholePanel.SetActive(false);
            Mediator.BackButtonPanel.SetActive(false);

            // PlayerPrefs.GetInt returns 0 when the key is missing. The counter therefore goes
            // from 0 to 5 over the first five starts, each of which shows the tutorial; from the
            // sixth start on, a loader for the mode is shown instead.
            var tutorialCounter = PlayerPrefs.GetInt("tutorialShows");
            if (tutorialCounter < 5)
            {
                tutorialCounter++;
                PlayerPrefs.SetInt("tutorialShows", tutorialCounter);
                Mediator.TutorialPanel.SetActive(true);
            }
            else
            {
                // This reads the mode from GameContext, which RoomData set just before through
                // SetGameParameters.
                switch (GameContext.Instance.GameMode)
                {
                    case GameMode.TeamPlay:
                    case GameMode.tdm_rounds:
                    case GameMode.tdm_tickets:
                        Mediator.TeamPlayLoader.SetActive(true);
                        break;
                    case GameMode.DeathMatchWithBoosters:
                        Mediator.BoostersDeathMatchLoader.SetActive(true);
                        break;
                    case GameMode.DeathMatch:
                    case GameMode.ffa_rounds:
                        Mediator.DeathMatchLoader.SetActive(true);
                        break;
                    default:
                        // Modes with no loader of their own use the generic panel, which is first
                        // updated with the mediator.
                        Mediator.LoaderPanel.GetComponent<LoadingPanelScript>().UpdatePanel(Mediator);
                        Mediator.LoaderPanel.SetActive(true);
                        break;
                }
            }
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName);
            // wait until level loading finished
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Formats the countdown as mm:ss. With an integer TimerValue of 125, minutes is 2 and
        /// seconds is 5, so the text is "02:05".
        /// </summary>
        private void CountDownData(byte[] data)
        {
            var countdown = MS.Data.DTO.Request.Events.CountdownEvent.Deserialize(data);
            var minutes = countdown.TimerValue / 60;
            var seconds = countdown.TimerValue % 60;
            Mediator.CountdownTimer.text = $"{minutes.ToString().PadLeft(2, '0')}:{seconds.ToString().PadLeft(2, '0')}";
            // The timer is enabled here because RoomData may have hidden it.
            Mediator.CountdownTimer.enabled = true;
        }

        private void onconnectedToMaster()
        {
        }

        /// <summary>
        /// Stopping the loop here, besides setting _isJoined, means no further attempts are made
        /// while the player is in the room.
        /// </summary>
        private void joinedRoom()
        {
            Debug.Log("Joined room");
            _isJoining = false;
            _isJoined = true;
            StopCoroutine("JoinRoom");
        }

        /// <summary>
        /// Removes every handler that AdditionalAwake registered, so the network manager no longer
        /// calls into this destroyed controller.
        /// </summary>
        private void OnDestroy()
        {
            Mediator.NetworkManager.OnJoinRoomEvent.Unsubscribe(joinedRoom);
            Mediator.NetworkManager.UnregisterEventHandler(RoomData);
            Mediator.NetworkManager.UnregisterEventHandler(CountDownData);
            Mediator.NetworkManager.OnLeftRoomEvent.Unsubscribe(leftRoom);
            Mediator.NetworkManager.OnJoinRoomFailedEvent.Unsubscribe(joinFailed);
            Mediator.NetworkManager.OnFriendListUpdatedEvent.Unsubscribe(FriendListUpdated);
            Mediator.NetworkManager.OnConnectToMasterEvent.Unsubscribe(onconnectedToMaster);
        }
    }
}
