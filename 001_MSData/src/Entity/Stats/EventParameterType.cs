/*
 * Byte-backed value type tags numbered 1 to 6; zero is unnamed.
 */
using System;

namespace MS.Data.Entity.Stats
{
    [Serializable]
    public enum EventParameterType : Byte
    {
        String = 1,
        Float = 2,
        Int = 3,
        Ushort = 4,
        DateTime = 5,
        Byte = 6
    }
}
