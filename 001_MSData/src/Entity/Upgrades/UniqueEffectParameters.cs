using System;

namespace MS.Data.Entity.Upgrades
{
    /// <summary>
    /// Settings of a card's unique effect; PlayerPlane keeps one per effect. No effect has
    /// settings yet.
    /// </summary>
    [Serializable]
    public class UniqueEffectParameters
    {
    }
}
