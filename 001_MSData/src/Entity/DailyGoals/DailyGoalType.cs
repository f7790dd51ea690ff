/*
 * Byte-backed daily goal kinds numbered 1 to 13 with no gaps. Zero, the default, matches no
 * member, so a new kind should continue from 14.
 */
using System;

namespace MS.Data.Entity.DailyGoals
{
    [Serializable]
    public enum DailyGoalType : Byte
    {
        PlayNMatches    = 1,
        DestroyNPlanes  = 2,
        BecomeMVPNTimes = 3,
        DestroyNFighters = 4,
        DestroyNAttackers = 5,
        DestroyNBombers = 6,
        DestroyNBuildings = 7,
        EarnNSC = 8,
        DealNDamage = 9,
        DestroyNSpecials = 10,
        GetNewLevel = 11,
        UpgradePlane = 12,
        GetNBoxes = 13
    }
}
