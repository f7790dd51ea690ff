/*
 * Byte-backed fireteam states numbered 1 to 3; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum FireteamStatus : Byte
    {
        Preparing       = 1,
        Matchmaking     = 2,
        InFight         = 3
    }
}
