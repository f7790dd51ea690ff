/*
 * Byte-backed, with one member, Hangar, at 0, which is also the default.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum DestructibleObjectType : Byte
    {
        Hangar = 0
    }
}
