// Part of the stand-in for the game's server: the daily goals a match counts toward.
using System;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;

namespace GameServer
{
    /// <summary>
    /// Each of the player's goals not claimed yet counts, up to its GoalValue, what the match did
    /// of the goal's kind: the match itself, the planes he shot down (all, or those of the goal's
    /// class), the buildings he destroyed, his damage to both, the SC it gave, the levels it
    /// reached, and a first place, which makes him the match's best. A plane upgraded and a box
    /// got are the hangar's, and no match counts them.
    /// </summary>
    public static class DailyGoalCounter
    {
        public static void Count(PlayerRecord record, Fighter fighter, int sc, int levels)
        {
            foreach (GoalForPlayer goal in record.DailyGoals.Where(g => !g.Completed))
                goal.CurrentGoalValue = Math.Min(goal.DailyGoal.GoalValue, goal.CurrentGoalValue + Done(goal.DailyGoal.Type, fighter, sc, levels));
        }

        private static int Done(DailyGoalType type, Fighter fighter, int sc, int levels)
        {
            switch (type)
            {
                case DailyGoalType.PlayNMatches:
                    return 1;
                case DailyGoalType.DestroyNPlanes:
                    return fighter.Statistics.Kills;
                case DailyGoalType.BecomeMVPNTimes:
                    return fighter.Statistics.Place == 1 ? 1 : 0;
                case DailyGoalType.DestroyNFighters:
                    return fighter.Downed.Count(c => c == PlaneClass.Fighter);
                case DailyGoalType.DestroyNAttackers:
                    return fighter.Downed.Count(c => c == PlaneClass.Attacker);
                case DailyGoalType.DestroyNBombers:
                    return fighter.Downed.Count(c => c == PlaneClass.Bomber);
                case DailyGoalType.DestroyNSpecials:
                    return fighter.Downed.Count(c => c == PlaneClass.Special);
                case DailyGoalType.DestroyNBuildings:
                    return fighter.Statistics.BuildingsDestroyed;
                case DailyGoalType.EarnNSC:
                    return sc;
                case DailyGoalType.DealNDamage:
                    return fighter.DamageToPlanes + fighter.DamageToBuildings;
                case DailyGoalType.GetNewLevel:
                    return levels;
                default:
                    return 0;
            }
        }
    }
}
