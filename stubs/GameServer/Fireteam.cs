// Part of the stand-in for the game's server: a squad, the players who go to battle together.
using System;
using System.Collections.Generic;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// Members in the order they joined, each with his user id (the player id as a string) in
    /// CurrentPhotonUserId; one of them IsLeader. Invited holds the user ids asked to join who
    /// have not joined yet.
    /// </summary>
    public class Fireteam
    {
        /// <summary>
        /// As FriendListLineScript lets the members invite.
        /// </summary>
        public const int MaxMembers = 3;

        public Guid Id { get; } = Guid.NewGuid();
        public List<FireteamMember> Members { get; } = new List<FireteamMember>();
        public List<string> Invited { get; } = new List<string>();
    }
}
