using System;
using System.Globalization;

namespace Messages;

/// <summary>
/// The address of a block in a storage device's memory: the number of the block, counted from 0.
/// </summary>
internal readonly record struct BlockAddress : IComparable<BlockAddress>
{
    public BlockAddress(uint value) => Value = value;

    public uint Value { get; }

    public static explicit operator BlockAddress(uint value) => new(value);

    /// <summary>
    /// The checked casts throw OverflowException for negative values and, for long and ulong, for
    /// values above uint.MaxValue.
    /// </summary>
    public static explicit operator BlockAddress(int value) => new(checked((uint)value));

    public static explicit operator BlockAddress(long value) => new(checked((uint)value));

    public static explicit operator BlockAddress(ulong value) => new(checked((uint)value));

    /// <summary>
    /// Implicit, so an address can be passed wherever a uint is expected.
    /// </summary>
    public static implicit operator uint(BlockAddress address) => address.Value;

    /// <summary>
    /// Sums past uint.MaxValue throw OverflowException. The int offset below also throws when it
    /// goes under 0: 10 + (-3) gives 7, but 2 + (-5) throws.
    /// </summary>
    public static BlockAddress operator +(BlockAddress left, BlockAddress right) => new(checked(left.Value + right.Value));

    /// <summary>
    /// Never wraps: 3 - 5 throws OverflowException.
    /// </summary>
    public static BlockAddress operator -(BlockAddress left, BlockAddress right) => new(checked(left.Value - right.Value));

    /// <summary>The address a number of blocks further on (or back, for a negative count).</summary>
    public static BlockAddress operator +(BlockAddress left, int right) => new(checked((uint)(left.Value + right)));

    /// <summary>
    /// Throws at uint.MaxValue instead of wrapping to 0.
    /// </summary>
    public static BlockAddress operator ++(BlockAddress address) => new(checked(address.Value + 1));

    public static bool operator <(BlockAddress left, BlockAddress right) => left.Value < right.Value;

    public static bool operator >(BlockAddress left, BlockAddress right) => left.Value > right.Value;

    public static bool operator <=(BlockAddress left, BlockAddress right) => left.Value <= right.Value;

    public static bool operator >=(BlockAddress left, BlockAddress right) => left.Value >= right.Value;

    public int CompareTo(BlockAddress other) => Value.CompareTo(other.Value);

    /// <summary>
    /// Formatted with the invariant culture, so the text is plain digits on every locale.
    /// </summary>
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
