/*
 * Byte-backed plane classes numbered 1 to 4; zero matches no class.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum PlaneClass : Byte
    {
        Fighter     = 1,
        Attacker    = 2,
        Bomber      = 3,
        Special     = 4,
    }
}
