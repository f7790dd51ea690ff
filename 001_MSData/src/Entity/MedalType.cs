/*
 * Byte-backed medal kinds whose values equal the kill count in each name.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum MedalType : Byte
    {
        OneKill     = 1,
        TwoKills    = 2,
        ThreeKills  = 3,
        FourKills   = 4
    }
}
