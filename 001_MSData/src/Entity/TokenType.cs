/*
 * Byte-backed token kinds passed to ITokenManager methods; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum TokenType : byte
    {
        PlayerRequestToken      = 1,
        SessionToken            = 2
    }
}
