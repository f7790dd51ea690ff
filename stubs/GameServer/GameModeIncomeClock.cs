// Part of the stand-in for the game's server: the cooldown of one game mode's income.
using System;
using MS.Data.Entity.Farm;

namespace GameServer
{
    /// <summary>
    /// RemainingSeconds is counted from DueUtc each time the income is written, so every answer
    /// that carries it, Initialization's too, gives the time left at that moment.
    /// </summary>
    public class GameModeIncomeClock : GameModeIncome
    {
        public DateTime DueUtc { get; set; }

        public override byte[] Serialize()
        {
            RemainingSeconds = Math.Max(0, (int)Math.Ceiling((DueUtc - DateTime.UtcNow).TotalSeconds));
            return base.Serialize();
        }
    }
}
