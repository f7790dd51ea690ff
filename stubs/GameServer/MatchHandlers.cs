// Part of the stand-in for the game's server: the squad's ready marks and the matches played in the Photon rooms.
using System;
using System.Linq;
using ExitGames.Client.Photon;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// A squad goes to battle once each member has said he is ready. Each room plays one match,
    /// opened by its first player; the room's joins, leaves and raised events go to it.
    /// </summary>
    public class MatchHandlers
    {
        private readonly Server Server;

        public MatchHandlers(Server server)
        {
            Server = server;
        }

        public void Add()
        {
            Server.Photon.Requests.Add<PlayerIsReadyToStartMatchRequest>(WwRuntimeOperationSubCode.PlayerIsReadyToStartMatch, Ready);
            Server.Photon.Joined += Joined;
            Server.Photon.Leaving += Leaving;
            Server.Photon.Raised += Raised;
        }

        /// <summary>
        /// Marks the player ready in his squad and sends every member the members, with the game
        /// mode when the leader sent it. Once all are ready the marks are cleared for the next
        /// match. Refused outside a squad.
        /// </summary>
        private MsOperationResponse Ready(PlayerIsReadyToStartMatchRequest request, PlayerRecord player)
        {
            string userId = player.Player.Id.ToString();
            lock (Server.Social)
            {
                Fireteam team = Server.Social.FireteamOf(userId) ?? throw new InvalidOperationException("Not in a squad");
                FireteamMember me = team.Members.First(m => m.CurrentPhotonUserId == userId);
                me.IsReady = true;
                PlayerIsReadyToStartMatchEvent ev = new PlayerIsReadyToStartMatchEvent
                {
                    FireteamId = team.Id.ToString(),
                    FireteamMembers = team.Members,
                    GameMode = me.IsLeader ? request.GameMode : null
                };
                foreach (FireteamMember member in team.Members)
                    Server.Push(member.CurrentPhotonUserId, ev);
                if (team.Members.All(m => m.IsReady))
                    team.Members.ForEach(m => m.IsReady = false);
            }

            return new MsOperationResponse(request) { Success = true };
        }

        /// <summary>
        /// Both kinds of join carry the nick name third, the level fifth and the plane ids sixth.
        /// </summary>
        private void Joined(PhotonClient client, PhotonFrame frame)
        {
            Room room = client.Room;
            if (room.Match == null)
                room.Match = Open(room);
            lock (room.Match)
                room.Match.Join(client, frame.Params[2], byte.Parse(frame.Params[4]), frame.Params[5].Split(',').Select(int.Parse));
        }

        private void Leaving(PhotonClient client)
        {
            lock (client.Room.Match)
                client.Room.Match.Leave(client);
        }

        private void Raised(PhotonClient client, PhotonFrame frame)
        {
            Match match = client.Room?.Match;
            if (match != null)
                lock (match)
                    match.Raised(client, frame);
        }

        /// <summary>
        /// The room's mode plays in the game parameters that MsStorage normalizes it to (a
        /// single-player or tutorial mode in its multiplayer one), on the first map of that mode,
        /// with room for the "MatchPlayersCount" parameter's players: six, as the maps have six
        /// spawn points.
        /// </summary>
        private Match Open(Room room)
        {
            MsStorage storage = Server.Data.Storage;
            GameMode mode = (GameMode)byte.Parse(room.GameMode);
            int id = storage.GetNormalizedGameParametersId(storage.GameParameters.First(p => p.Mode == mode).Id);
            GameParameters parameters = GameParameters.Deserialize(storage.GameParameters.First(p => p.Id == id).Serialize());
            parameters.MapData = storage.Maps.First(m => m.Mode == parameters.Mode);
            return new Match(Server, parameters, room.ExpectedPlayers, storage.GetParameterValue<int>("MatchPlayersCount"),
                storage.BotsConfigs.First(b => b.GameMode == parameters.Mode));
        }
    }
}
