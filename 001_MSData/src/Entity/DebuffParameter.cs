/*
 * Byte-backed debuff parameters; None is 0, so an unset value reads as None.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum DebuffParameter : byte
    {
        None = 0,
        Speed = 1,
        FireResist = 2
    }
}
