// Part of the stand-in for the game's server: the session tokens it has handed out.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Each token stands for one player until the server stops. Safe to use from any thread.
    /// </summary>
    public class Sessions
    {
        private readonly Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();

        public string Open(PlayerRecord player)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (Players)
                Players.Add(token, player);
            return token;
        }

        /// <summary>
        /// Null for an unknown or missing token.
        /// </summary>
        public PlayerRecord Find(string token)
        {
            lock (Players)
                return token != null && Players.TryGetValue(token, out PlayerRecord player) ? player : null;
        }
    }
}
