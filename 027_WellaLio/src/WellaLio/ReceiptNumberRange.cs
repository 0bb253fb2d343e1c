/*
 * Represents a range of ReceiptNumber values with optional bounds, whose base rejects a lower
 * bound above the upper one. The parameterless form is unbounded, and Create gives a range whose
 * two bounds are the same number.
 */
using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class ReceiptNumberRange :
    Range<ReceiptNumber>,
    IEquatable<ReceiptNumberRange>,
    IDeepCloneable<ReceiptNumberRange>
{
    public ReceiptNumberRange()
    {
    }

    public ReceiptNumberRange(ReceiptNumber? from, ReceiptNumber? to)
        : base(from, to)
    {
    }

    public static ReceiptNumberRange Create(ReceiptNumber receiptNumber)
        => new(receiptNumber, receiptNumber);

    public override int GetHashCode()
        => HashCode.Combine(From, To);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as ReceiptNumberRange);

    public bool Equals(ReceiptNumberRange? other)
        => Equals(this, other);

    public static bool Equals(ReceiptNumberRange? x, ReceiptNumberRange? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        if (x is null || y is null)
        {
            return false;
        }
        // Uses ReceiptNumber's == on the nullable bounds, so two open bounds match and an open
        // bound never equals a set one.
        return x.From == y.From && x.To == y.To;
    }

    /// <summary>
    /// Rebuilds the range through the two-bound constructor, so the copy goes through the same
    /// bound check.
    /// </summary>
    public ReceiptNumberRange DeepClone()
        => new ReceiptNumberRange(From, To);

    object IDeepCloneable.DeepClone()
        => DeepClone();

    public static bool operator ==(ReceiptNumberRange? x, ReceiptNumberRange? y)
        => Equals(x, y);

    public static bool operator !=(ReceiptNumberRange? x, ReceiptNumberRange? y)
        => !Equals(x, y);
}
