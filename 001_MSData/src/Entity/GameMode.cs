/*
 * Byte-backed game modes with explicit values 1 to 23 and no gaps, so zero, the default, names no
 * mode. Because the values are explicit, a new mode should take 24 onward and existing numbers
 * should stay fixed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum GameMode : Byte
    {
        TeamPlay                = 1,
        DeathMatch              = 2,
        SinglePlay              = 3,
        Tutorial                = 4,
        DeathMatchWithBoosters  = 5,
        SinglePlayDeathMatch    = 6,
        FreeDeathMatch = 7,
        Assault = 8,
        TdmBr = 9,
        SuperMode = 10,
        KingConquest = 11,
        FourPlayersFireteams = 12,
        TwoTeamsProBattle = 13,
        TwoTeamsPrivate = 14,
        DmProBattle = 15,
        DmPrivate = 16,
        OnlineDuel = 17,
        SpaceTeam = 18,
        SpaceDeath = 19,
        SpaceLimitedRespawn = 20,
        tdm_rounds = 21,
        tdm_tickets = 22,
        ffa_rounds = 23
    }
}
