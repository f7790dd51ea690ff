using MS.Data.DTO.Request.Events;
using MS.Data.Entity;

/// <summary>
/// The last match's result, kept in GameContext for the results and rewards panels.
/// </summary>
public class LastMatchInfo
{
    public FightRewardsEvent Event { get; set; }

    public MatchEndReason EndReason { get; set; }

    public MatchResult MatchResult { get; set; }

    public int TotalBuildingsHealth { get; set; }

    public int TotalPlanesHealth { get; set; }
}
