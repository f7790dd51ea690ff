using System;

namespace MS.Data.Entity
{
    /// <summary>
    /// Stored in the room property "gm", so the numbers are on the wire.
    /// </summary>
    [Serializable]
    public enum GameMode : Byte
    {
        TeamPlay                = 1,
        DeathMatch              = 2,
        SinglePlay              = 3,
        Tutorial                = 4,
        DeathMatchWithBoosters  = 5,
        SinglePlayDeathMatch    = 6
    }
}
