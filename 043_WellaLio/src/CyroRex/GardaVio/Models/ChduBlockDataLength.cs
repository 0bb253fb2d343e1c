/*
 * Wraps a ushort data-block length and only accepts values from 1 to 500 inclusive, checked in the
 * constructor. The implicit conversion from ushort also runs that check, so it can throw.
 * Equality, hashing, ordering and text all use the stored number, which widens to uint.
 */
namespace CyroRex.GardaVio.Models;

using System;
using System.Globalization;

/// <summary>
///     Represents data length for data block.
/// </summary>
internal readonly struct ChduBlockDataLength : IEquatable<ChduBlockDataLength>, IComparable<ChduBlockDataLength>
{
    /// <summary>
    /// Holds the length, kept within MinValue and MaxValue by the constructor.
    /// </summary>
    private readonly ushort value;

    public const int MinValue = 1;
    public const int MaxValue = 500;

    public ChduBlockDataLength(ushort value)
    {
        // Limits are inclusive: 500 passes, 501 fails here, and 0 fails the next check.
        if (value > MaxValue)
        {
            throw new ArgumentException("Value is above maximum.", nameof(value));
        }

        if (value < MinValue)
        {
            throw new ArgumentException("Value is below minimum.", nameof(value));
        }

        this.value = value;
    }

    /// <summary>
    /// Because this is implicit, assigning a ushort such as 600 throws ArgumentException at the
    /// assignment.
    /// </summary>
    public static implicit operator ChduBlockDataLength(ushort value) => new ChduBlockDataLength(value);
    public static implicit operator uint(ChduBlockDataLength amount) => amount.value;

    public uint ToUInt32() => this.value;

    public override int GetHashCode() => this.value.GetHashCode();

    public override bool Equals(object obj) => obj is ChduBlockDataLength other && Equals(other);

    public bool Equals(ChduBlockDataLength other) => Equals(this, other);

    public static bool Equals(ChduBlockDataLength x, ChduBlockDataLength y) => x.value == y.value;
    public static bool operator ==(ChduBlockDataLength x, ChduBlockDataLength y) => Equals(x, y);
    public static bool operator !=(ChduBlockDataLength x, ChduBlockDataLength y) => !Equals(x, y);

    /// <summary>
    /// Order follows the numbers, so 3 sorts before 10; the operators below reuse it.
    /// </summary>
    public int CompareTo(ChduBlockDataLength other) => this.value.CompareTo(other.value);

    /// <summary>
    /// The invariant culture keeps the digits free of culture-specific formatting.
    /// </summary>
    public override string ToString() => this.value.ToString(CultureInfo.InvariantCulture);

    public static bool operator <(ChduBlockDataLength left, ChduBlockDataLength right) =>
        left.CompareTo(right) < 0;

    public static bool operator <=(ChduBlockDataLength left, ChduBlockDataLength right) =>
        left.CompareTo(right) <= 0;

    public static bool operator >(ChduBlockDataLength left, ChduBlockDataLength right) =>
        left.CompareTo(right) > 0;

    public static bool operator >=(ChduBlockDataLength left, ChduBlockDataLength right) =>
        left.CompareTo(right) >= 0;
}
