/*
 * Pulls a block payload out of a device reply: the length is the little-endian 16-bit field at
 * bytes 2-3, and that many bytes after the 8-byte header are copied into a new BlockPayload.
 */
using System;
using Protocol;
using ChduLite.Initialization;
using static Messages.Strings;

namespace CashRegisterCache;

internal sealed class PayloadResponse : DataResponse
{
    internal PayloadResponse(MessageBuffer2 Message) : base(w: Message)
    {
    }

    public new byte[] ThrowIfError()
        => (byte[])Message;

    public static PayloadResponse FromBytes(byte[] aa)
    {
        if (aa == null) throw new ArgumentNullException(paramName: DI());
        return new PayloadResponse(Message: (MessageBuffer2)aa);
    }

    /// <summary>
    /// Example: a length of 16 copies bytes 8-23, and a buffer shorter than 8 plus the length makes
    /// Array.Copy throw.
    /// </summary>
    public BlockPayload GetPayload()
    {
        ByteCount c = DataLength;
        var bytes = new byte[(uint)c];
        Array.Copy(
            sourceArray: (byte[])Message,
            sourceIndex: 8,
            destinationArray: bytes,
            destinationIndex: 0,
            length: (uint)c
        );
        return new BlockPayload(bytes);
    }

}
