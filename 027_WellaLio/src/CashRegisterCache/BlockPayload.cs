using System;

namespace CashRegisterCache;

/// <summary>
/// The data part of one CHDU-SK memory block: up to 500 bytes.
/// </summary>
internal sealed class BlockPayload
{
    private const int MaxLength = 500;

    private readonly byte[] data;

    public BlockPayload(byte[] data)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));

        if (data.Length > MaxLength)
            throw new ArgumentException($"A block holds at most {MaxLength} bytes.", nameof(data));
    }

    public int Length => data.Length;

    /// <summary>
    /// The number of blocks a data of the given length takes: 1 to 500 bytes take 1 block, 501 take 2.
    /// </summary>
    public static ushort GetBlockCount(int length)
    {
        try
        {
            return Convert.ToUInt16(Math.Ceiling(length / (double)MaxLength));
        }
        catch (OverflowException ex)
        {
            throw new ArgumentException("Data is too large to be stored.", nameof(length), ex);
        }
    }

    public static explicit operator byte[](BlockPayload payload) => payload.data;
}
