/*
 * Ad watch kinds with explicit values 0 to 6; ResourceWatch, at 0, is the default value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum AdWatchType
    {
        ResourceWatch = 0,
        RepairWatch = 1,
        RefreshDailyGoalWatch = 2,
        IncreasePrizeWatch = 3,
        BoxReroll = 4,
        Makeup = 5,
        Unknown = 6
    }
}
