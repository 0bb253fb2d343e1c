/*
 * Describes how much a message counts against a rate limit, as a byte size plus a weight, and
 * rejects negative values for either. TotalSize adds the two. The implicit conversion to long
 * returns that sum, so a measure can be used where a plain count is expected. Equality compares
 * Weight and Size field by field.
 */
using CommunityToolkit.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.RateLimiting;

public readonly struct RateLimitMeasure : IEquatable<RateLimitMeasure>
{
    public static RateLimitMeasure Zero { get; } = new RateLimitMeasure(0, weight: 0);

    /// <summary>
    /// Gets the message size, in bytes.
    /// </summary>
    public long Size { get; }

    public int Weight { get; }

    /// <summary>
    /// Weight is added as if it were bytes; for example, size 100 with the default weight 1 gives
    /// 101.
    /// </summary>
    public long TotalSize => Size + Weight;

    public RateLimitMeasure(
        long size, 
        int weight = 1)
    {
        Guard.IsGreaterThanOrEqualTo(weight, 0);
        Guard.IsGreaterThanOrEqualTo(size, 0);

        this.Weight = weight;
        Size = size;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Weight, Size);
    }

    public override bool Equals([NotNullWhen(true)] object? obj)
    {
        return
            obj is RateLimitMeasure message &&
            Equals(message);
    }

    public bool Equals(RateLimitMeasure other)
    {
        return Equals(this, other);
    }

    public static bool Equals(RateLimitMeasure left, RateLimitMeasure right)
    {
        return
            left.Weight == right.Weight &&
            left.Size == right.Size;
    }

    public static bool operator ==(RateLimitMeasure left, RateLimitMeasure right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(RateLimitMeasure left, RateLimitMeasure right)
    {
        return !(left == right);
    }

    public static implicit operator long(RateLimitMeasure measure)
    {
        return measure.TotalSize;
    }
}
