/*
 * Byte-backed results numbered 1 to 4; Unknown is 4, and zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum MatchResult : Byte
    {
        Win     = 1,
        Lose    = 2,
        Tie     = 3,
        Unknown = 4
    }
}
