/*
 * Int-backed locales; English is 0 and is therefore the default value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum Locales
    {
        English = 0,
        Russian = 1
    }
}
