/*
 * Byte-backed goal classes One to Five, each equal to the number in its name.
 */
using System;

namespace MS.Data.Entity.DailyGoals
{
    [Serializable]
    public enum DailyGoalClass : Byte
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5
    }
}
