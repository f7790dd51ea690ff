/*
 * Byte-backed event side where Server is 1, Client 2 and Both 3.
 */
namespace MS.Data.Entity.Stats
{
    using System;

    [Serializable]
    public enum EventSide : byte
    {
        Server = 1,
        Client,
        Both
    }
}
