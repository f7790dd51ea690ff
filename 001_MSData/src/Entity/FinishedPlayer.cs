/*
 * Carries one player's result at the end of a match, including team, ratings, rank, match result,
 * reward event and backend routing strings, with no behaviour of its own.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public class FinishedPlayer
    {
        public int PlayerId { get; set; }
        public Team Team { get; set; }
        public int PlayerRating{ get; set; }
        public float OpponentsTeamRating { get; set; }
        public Rank PlayerMissionRank { get; set; }

        public MatchResult MatchResult { get; set; }
        public DTO.Request.Events.FightRewardsEvent RewardEvent { get; set; }

        public string PlayerGameId { get; set; }
        public string BackendAddress { get; set; }
    }
}
