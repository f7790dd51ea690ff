/*
 * Int-backed activity kinds, Kill 1 and Death 2; zero matches neither.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum GameActivityType
    {
        Kill = 1,
        Death = 2
    }
}
