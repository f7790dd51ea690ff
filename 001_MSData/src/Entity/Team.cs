/*
 * Byte-backed teams; None is 3, so the default value 0 matches no member.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum Team : Byte
    {
        TeamA = 1,
        TeamB = 2,
        None = 3,
        C = 4
    }
}
