using System;
using Protocol;
using App.Transport;
using static System.BitConverter;

namespace ChduLite.Initialization;

internal class DataResponse : DeviceMessage
{
    internal DataResponse(MessageBuffer2 w) : base(w)
    {
    }

    /// <summary>
    /// Bytes 2-3 hold the payload length, converted from device order to host order.
    /// </summary>
    public ByteCount DataLength
        => (ByteCount)EndianConverter.ToLittleEndian(ToUInt16((byte[])Message, startIndex: 2));
    
    /// <summary>
    /// Byte 1 holds the block kind on success, but the error code on error, so null is returned
    /// then.
    /// </summary>
    public BlockKind? Type =>
        HasError
            ? null
            : (BlockKind)Message[1];


    /// <summary>
    /// Hides the base ThrowIfError and returns header bytes 4-7; it throws first on error.
    /// </summary>
    public new HeaderBytes ThrowIfError()
    {
        base.ThrowIfError();
        var w = new byte[4];
        Array.Copy((byte[])Message, 4, w, 0, 4);
        return (HeaderBytes)w;
    }
}
