/*
 * Bit flags choosing where a stat goes, e.g. Adjust | Facebook is 10.
 */
namespace MS.Data.Entity.Stats
{
    using System;

    [Flags]
    [Serializable]
    public enum StatDestination
    {
        None = 0,
        UnityAnalitycs = 1,
        Adjust = 2,
        DevToDev = 4,
        Facebook = 8,
    }
}
