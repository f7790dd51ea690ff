/*
 * Data-only record for a network operation callback: an operation code and sub-code, success and
 * error callbacks, a priority, and two flags.
 */
using System;

using MS.Data.DTO.Response;

namespace WarWings.Network
{
    public class NetworkOperationHandler
    {
        public byte OperationCode;

        public short OperationSubCode;

        public Action<MsOperationResponse> Handler;

        public Action<MsOperationResponse> ErrorHandler;

        public int Priority;

        public bool CallOnce;
        
        public bool StorageHandler;
    }
}
