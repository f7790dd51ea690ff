using System;

namespace MS.Data
{
    // This struct contains all ev and op codes used for MS Data purposes
    public struct MsOperationCode
    {
        /// <summary>
        /// These byte codes share one space with the transport's own codes, so new values must not
        /// collide. Game sub codes use 51.
        /// </summary>
        public const Byte ProgressOperationCode   = 50; // Progress Data
        public const Byte GameOperationCode       = 51; // Game Data
        /// <summary>
        /// Has no paired sub code here. It is listed as an operation code, apart from the request
        /// kinds.
        /// </summary>
        public const Byte StorageVersionWasChanged = 52;

        public const Byte GameplayEvent = 53;

        public const Byte RuntimeOperation = 54;
        public const Byte RouterOperationCode = 55;  // router communication codes
    }
}
