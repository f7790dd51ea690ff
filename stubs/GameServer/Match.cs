// Part of the stand-in for the game's server: one match, from the lobby to its start.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using CountdownEvent = MS.Data.DTO.Request.Events.CountdownEvent;

namespace GameServer
{
    /// <summary>
    /// The match's players are in Parameters.Players in slot order: in a team match slots 1-3 are
    /// team A and 4-6 team B, each at its team's spawn point 1-3; in a death match all are team C
    /// at spawn points 1-6. Players take the first slots as they join while the match waits. When
    /// the room has the players it expects, bots of the mode's bot config fill it up to its size,
    /// and after a countdown of CountdownSeconds the match is Ready, then Started, and its Battle
    /// is fought. Each change of the match goes to the players in the room as a RoomDataEvent.
    /// Lock the match while using it.
    /// </summary>
    public class Match
    {
        public const int CountdownSeconds = 3;

        private readonly Server Server;
        private readonly int ExpectedPlayers;
        private readonly int Size;
        private readonly BotConfig Bots;
        // The user ids of the players in the room, who are told of each change.
        internal readonly List<string> Present = new List<string>();

        public Match(Server server, GameParameters parameters, int expectedPlayers, int size, BotConfig bots)
        {
            Server = server;
            Parameters = parameters;
            ExpectedPlayers = expectedPlayers;
            Size = size;
            Bots = bots;
        }

        /// <summary>
        /// The mode's game parameters with the match's state and map.
        /// </summary>
        public GameParameters Parameters { get; }

        /// <summary>
        /// Set when the match starts.
        /// </summary>
        internal Battle Battle { get; private set; }

        /// <summary>
        /// The player's planes go by their plane ids, as the lobby draws them.
        /// </summary>
        public void Join(PhotonClient client, string nickName, byte level, IEnumerable<int> playerPlaneIds)
        {
            Present.Add(client.UserId);
            if (Parameters.GameStatus != GameStatus.InLobby)
                return;

            Player player = client.Player.Player;
            lock (client.Player)
                player.TutorialStatus |= TutorialHandlers.MatchJoined;
            List<int> planeIds = playerPlaneIds.Select(id => player.Planes.First(p => p.Id == id).PlaneId).ToList();
            Parameters.Players.Add(new PlayerGameData
            {
                PlayerGameId = client.UserId,
                PlayerId = player.Id,
                NickName = nickName,
                Level = level,
                Rating = player.Rating,
                PlaneId = planeIds[0],
                PlayerPlanesIds = planeIds
            });
            if (Parameters.Players.Count < ExpectedPlayers)
            {
                SetStatus(GameStatus.InLobby);
                return;
            }

            // A bot's game id is its config's id, which the client builds it from.
            while (Parameters.Players.Count < Size)
            {
                Parameters.Players.Add(new PlayerGameData
                {
                    PlayerGameId = Bots.Id.ToString(),
                    NickName = "Bot" + (Parameters.Players.Count + 1),
                    Level = level,
                    IsBot = true,
                    PlaneId = Bots.Plane1Id,
                    PlayerPlanesIds = new List<int> { Bots.Plane1Id, Bots.Plane2Id, Bots.Plane3Id }
                });
            }

            SetStatus(GameStatus.Countdown);
            new Thread(CountDown) { IsBackground = true }.Start();
        }

        /// <summary>
        /// While the match waits, the player's slot is freed.
        /// </summary>
        public void Leave(PhotonClient client)
        {
            Present.Remove(client.UserId);
            Battle?.Leave(client);
            if (Parameters.GameStatus != GameStatus.InLobby)
                return;
            Parameters.Players.RemoveAll(p => p.PlayerGameId == client.UserId);
            SetStatus(GameStatus.InLobby);
        }

        public void Raised(PhotonClient client, PhotonFrame frame)
        {
            Battle?.Raised(client, frame);
        }

        /// <summary>
        /// One CountdownEvent a second; stops when the room is empty.
        /// </summary>
        private void CountDown()
        {
            for (int seconds = CountdownSeconds; seconds > 0; seconds--)
            {
                lock (this)
                {
                    if (Present.Count == 0)
                        return;
                    Send(new CountdownEvent { TimerValue = seconds });
                }

                Thread.Sleep(1000);
            }

            lock (this)
            {
                SetStatus(GameStatus.WaitingForFirstPlayerLoaded);
                Battle = new Battle(Server, this);
                SetStatus(GameStatus.Started);
            }
        }

        /// <summary>
        /// Seats the players by slot, then sends the match.
        /// </summary>
        internal void SetStatus(GameStatus status)
        {
            bool teams = Parameters.Mode == GameMode.TeamPlay;
            for (int slot = 0; slot < Parameters.Players.Count; slot++)
            {
                PlayerGameData seated = Parameters.Players[slot];
                seated.PlayerUniqueIndex = (byte)(slot + 1);
                seated.Team = teams ? (slot < 3 ? Team.TeamA : Team.TeamB) : Team.C;
                seated.SpawnPoint = (SpawnPoint)(teams ? slot % 3 + 1 : slot + 1);
            }

            Parameters.PrevGameStatus = Parameters.GameStatus;
            Parameters.GameStatus = status;
            Send(new RoomDataEvent { GameParameters = Parameters });
        }

        internal void Send(MsOperationRequest ev)
        {
            foreach (string userId in Present)
                Server.Push(userId, ev);
        }
    }
}
