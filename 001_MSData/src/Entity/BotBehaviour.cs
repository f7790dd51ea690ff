/*
 * Byte-backed behaviours, Fighter 1 and Bomber 2; zero names nothing.
 */
using System;

namespace MS.Data.Entity
{
    public enum BotBehaviour : Byte
    {
        Fighter = 1,
        Bomber  = 2
    }
}
