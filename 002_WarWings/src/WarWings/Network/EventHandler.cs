/*
 * Pairs an operation code and subcode with a handler for raw byte payloads.
 */
using System;

namespace WarWings.Network
{
    public class EventHandler 
    {
        public byte OperationCode;
        public short OperationSubCode;
        public Action<byte[]> Handler;
    }
}
