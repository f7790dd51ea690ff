/*
 * Byte-backed end reasons numbered 1 to 6; None is 4, not 0, so a default value matches no member.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum MatchEndReason : Byte
    {
        PlanesDestroyed     = 1,
        BuildingsDestroyed  = 2,
        TimeUp              = 3,
        None                = 4,
        PlayerHanged = 5,
        Surrender = 6
    }
}
