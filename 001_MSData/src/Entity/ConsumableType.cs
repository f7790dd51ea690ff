/*
 * Int-backed consumable kinds numbered 1 to 4; the default value 0 matches none of them.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum ConsumableType
    {
        Speed               = 1,
        Damage              = 2,
        Shield              = 3,
        PermanentSpeed      = 4
    }
}
