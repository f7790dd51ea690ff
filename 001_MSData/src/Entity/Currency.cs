/*
 * Int-backed currency kinds numbered 1 to 3; zero is not a member.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum Currency
    {
        HC = 1,
        SC = 2,
        Real = 3
    }
}
