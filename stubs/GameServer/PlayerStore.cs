// Part of the stand-in for the game's server: the players, kept in memory by guest id.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// A guest id seen for the first time gets a new player. The preset player is made at the
    /// start, past every tutorial step, so AppStart takes it to the hangar. Safe to call from the
    /// HTTP and Photon threads at once.
    /// </summary>
    public class PlayerStore
    {
        private readonly Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();
        private readonly PlayerFactory Factory;

        public PlayerStore(GameData data, string presetGuestId)
        {
            Factory = new PlayerFactory(data);
            Players.Add(presetGuestId, Factory.CreatePreset(1, presetGuestId));
        }

        public PlayerRecord GetOrCreate(string guestId)
        {
            lock (Players)
            {
                if (!Players.TryGetValue(guestId, out PlayerRecord record))
                {
                    record = Factory.Create(Players.Count + 1, guestId);
                    Players.Add(guestId, record);
                }

                return record;
            }
        }

        /// <summary>
        /// Every player so far, in a list of its own.
        /// </summary>
        public List<PlayerRecord> All()
        {
            lock (Players)
                return new List<PlayerRecord>(Players.Values);
        }
    }
}
