/*
 * Int-backed ranks numbered 1 to 5 in declaration order; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum Rank
    {
        S = 1,
        A = 2,
        B = 3,
        C = 4,
        D = 5,
    }
}
