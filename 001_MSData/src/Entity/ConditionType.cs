/*
 * Has a single member, Level, at 0, which is also the default value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum ConditionType
    {
        Level = 0
    }
}
