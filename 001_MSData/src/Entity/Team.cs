using System;

namespace MS.Data.Entity
{
    /// <summary>
    /// None is 3, not the default 0.
    /// </summary>
    [Serializable]
    public enum Team : Byte
    {
        TeamA = 1,
        TeamB = 2,
        None = 3,
        A = TeamA,
        Ally = TeamA,
        Blue = TeamA,
        B = TeamB,
        Red = TeamB,
        NONE = None,
        Neutral = None,
        C = 4
    }
}
