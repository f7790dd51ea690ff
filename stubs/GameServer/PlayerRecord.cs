// Part of the stand-in for the game's server: what it keeps of one player.
using System.Collections.Generic;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Farm;

namespace GameServer
{
    /// <summary>
    /// The player and the lists InitializationResponse sends beside it.
    /// </summary>
    public class PlayerRecord
    {
        public Player Player { get; set; }
        public List<GoalForPlayer> DailyGoals { get; set; }
        public List<GameModeIncome> GameModeIncomes { get; set; }

        /// <summary>
        /// The small box tokens the last match gave, which an ad may give once more.
        /// </summary>
        public int PrizeTokens { get; set; }
    }
}
