/*
 * Immutable skip/take pair describing one page of query results, validated on construction and
 * compared by value. A null Take means no upper limit, so None returns everything and FirstItem
 * returns at most one item. Equality, both operators and the hash code use only Skip and Take, so
 * they stay consistent when the struct is a dictionary key.
 */
using System.Diagnostics;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Querying;

[DebuggerDisplay("Skip: {Skip}, Take: {Take}")]
public readonly struct Pagination : IEquatable<Pagination>
{
    public static readonly Pagination None = new Pagination(0, take: null);

    public static readonly Pagination FirstItem = new Pagination(0, take: 1);

    public Pagination(int skip, int? take)
    {
        Guard.IsGreaterThanOrEqualTo(skip, 0);

        // Skip is stored in both branches, and only a non-null take needs the non-negative check;
        // take 0 is accepted and describes an empty page.
        if (take is null)
        {
            Skip = skip;
            Take = null;
        }
        else
        {
            Guard.IsGreaterThanOrEqualTo(take.Value, 0);

            Skip = skip;
            Take = take;
        }
    }

    public int Skip { get; }

    public int? Take { get; }

    public override int GetHashCode()
    {
        return HashCode.Combine(Skip, Take);
    }

    public override bool Equals(object? obj)
    {
        return
            obj is Pagination pagination &&
            Equals(pagination);
    }

    public bool Equals(Pagination other)
    {
        return Equals(this, other);
    }

    public static bool Equals(Pagination left, Pagination right)
    {
        return
            left.Skip == right.Skip &&
            left.Take == right.Take;
    }

    public static bool operator ==(Pagination left, Pagination right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(Pagination left, Pagination right)
    {
        return !Equals(left, right);
    }
}
