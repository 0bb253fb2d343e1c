/*
 * Parses a device reply that must be exactly 8 bytes, carrying a flow-control flag in byte 2 and a
 * little-endian serial number in bytes 4-7; any other length throws with the raw bytes in hex
 * attached to Data.
 */
using System;
using Protocol;
using App.Transport;
using static System.BitConverter;
using static Messages.Strings;

namespace ChduLite.Initialization;

internal sealed class FlowControlResponse : DeviceMessage
{
    public FlowControlResponse(MessageBuffer2 u) : base(u)
    {
        if (u.Length != 8)
        {
            throw new InvalidOperationException(message: $"{pO()}{u.Length}{BP()}")
            {
                Data =
                {
                    {bF(), BitConverter.ToString((byte[])u)}
                }
            };
        }
    }

    /// <summary>
    /// Only the exact value 1 counts as enabled.
    /// </summary>
    public bool CtsFlowControlEnabled 
        => Message[2] == 1;
    
    public uint SerialNumber
        => EndianConverter.ToLittleEndian(ToUInt32(value: (byte[]) Message, startIndex: 4));
}
