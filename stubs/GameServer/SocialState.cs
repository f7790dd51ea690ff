// Part of the stand-in for the game's server: friends, mail, squads and chats, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.Chats;

namespace GameServer
{
    /// <summary>
    /// Players are known here by id, squad members by user id. The HTTP and Photon threads share
    /// it, so lock this object while reading or changing any of it.
    /// </summary>
    public class SocialState
    {
        private readonly Dictionary<int, List<int>> Friends = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, List<MailMessage>> Mail = new Dictionary<int, List<MailMessage>>();

        public List<Fireteam> Fireteams { get; } = new List<Fireteam>();

        /// <summary>
        /// By squad id, or "global" for the global chat: each message with the time it was written.
        /// </summary>
        public Dictionary<string, List<(DateTime CreatedOn, ChatMessage Message)>> Chats { get; } = new Dictionary<string, List<(DateTime, ChatMessage)>>();

        /// <summary>
        /// The id of the last mail message sent; the first gets 1.
        /// </summary>
        public int LastMailId { get; set; }

        public List<int> FriendsOf(int playerId)
        {
            if (!Friends.TryGetValue(playerId, out List<int> friends))
                Friends.Add(playerId, friends = new List<int>());
            return friends;
        }

        public List<MailMessage> MailOf(int playerId)
        {
            if (!Mail.TryGetValue(playerId, out List<MailMessage> mail))
                Mail.Add(playerId, mail = new List<MailMessage>());
            return mail;
        }

        /// <summary>
        /// Each becomes the other's friend, once.
        /// </summary>
        public void AddFriends(int playerId, int friendId)
        {
            if (FriendsOf(playerId).Contains(friendId))
                return;
            FriendsOf(playerId).Add(friendId);
            FriendsOf(friendId).Add(playerId);
        }

        /// <summary>
        /// The squad the user is a member of, or null.
        /// </summary>
        public Fireteam FireteamOf(string userId)
        {
            return Fireteams.FirstOrDefault(f => f.Members.Any(m => m.CurrentPhotonUserId == userId));
        }
    }
}
