/*
 * Parses a write reply that must be exactly 8 bytes, giving the little-endian count of data bytes
 * written (bytes 2-3) and block address (bytes 4-7); any other length throws.
 */
using System;
using Protocol;
using App.Transport;
using static System.BitConverter;
using static Messages.Strings;

namespace ChduLite.Initialization;

internal sealed class WriteResponse : DeviceMessage
{
    internal WriteResponse(MessageBuffer2 u) : base(u)
    {
        if (u.Length != 8)
        {
            throw new InvalidOperationException(message: $"{pn()}{u.Length}{BP()}")
            {
                Data =
                {
                    {bF(), BitConverter.ToString((byte[])u)}
                }
            };
        }
    }

    public bool IsReadOnly 
        => Message[0] == 38;
    
    public ByteCount DataBytesWritten
        => (ByteCount)EndianConverter.ToLittleEndian(ToUInt16((byte[])Message, startIndex: 2));

    public BlockIndex Address
        => (BlockIndex)EndianConverter.ToLittleEndian(ToUInt32(value: (byte[]) Message, startIndex: 4));
    

    /// <summary>
    /// A first byte of 38 also counts as an error, so the inherited ThrowIfError throws for it.
    /// </summary>
    public override bool HasError
        => base.HasError || IsReadOnly;


    /// <summary>
    /// Checked before the base call because the widened HasError would otherwise let a read-only
    /// reply read byte 1 as its code.
    /// </summary>
    public override CyroRex.GardaVio.ChduErrorCode GetErrorCode()
    {
        if (IsReadOnly) return CyroRex.GardaVio.ChduErrorCode.StorageLocked;
        return base.GetErrorCode();
    }
}
