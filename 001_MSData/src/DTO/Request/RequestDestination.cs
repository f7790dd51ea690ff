/*
 * Values are implicit, 0 to 3, so ProgressServer is the default and reordering members changes
 * their numbers.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public enum RequestDestination : Byte
    {
        ProgressServer,
        BackEnd,
        Router,
        MasterBackEnd,
    }
}
