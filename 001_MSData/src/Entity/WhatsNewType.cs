/*
 * Int-backed kinds; UpgradeComplete is 0 and is therefore the default value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum WhatsNewType
    {
        UpgradeComplete = 0,
        General = 1
    }
}
