// Part of the stand-in for the game's server: a Photon room, the clients that play one match.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// GameMode is the number the client joined with, as sent.
    /// </summary>
    public class Room
    {
        public string Name { get; set; }
        public string GameMode { get; set; }
        public int ExpectedPlayers { get; set; }
        public List<PhotonClient> Members { get; } = new List<PhotonClient>();

        /// <summary>
        /// Set by MatchHandlers when the first player joins.
        /// </summary>
        public Match Match { get; set; }
    }
}
