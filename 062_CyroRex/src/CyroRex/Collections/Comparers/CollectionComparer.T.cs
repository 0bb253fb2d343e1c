/*
 * Decides whether two sequences of T hold the same elements, either position by position or as
 * multisets where order is ignored, and produces hash codes that agree with that choice. Equals
 * handles reference identity and nulls first, then dispatches on Comparision. The order-ignoring
 * path takes a shortcut on counts when both sides are ICollection<T>; otherwise it tallies each
 * side's elements with the element equality comparer and compares the tallies. GetHashCode follows
 * the same mode, so sequences that Equals accepts get the same hash.
 */
namespace CyroRex.Collections.Comparers;

using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Generic;

public class CollectionComparer<T> : CollectionComparer, IEqualityComparer<IEnumerable<T>>
{
    /// <summary>
    /// The default mode ignores order and compares elements with EqualityComparer&lt;T&gt;.Default.
    /// </summary>
    public CollectionComparer() : this(CollectionOrderComparision.Irrespective)
    {
    }

    public CollectionComparer(CollectionOrderComparision comparision)
        : this(comparision, EqualityComparer<T>.Default)
    {
    }

    public CollectionComparer(IEqualityComparer<T> equalityComparer)
        : this(CollectionOrderComparision.Irrespective, equalityComparer, Comparer<T>.Default)
    {
    }

    public CollectionComparer(IEqualityComparer<T> equalityComparer, IComparer<T> comparer = null)
        : this(CollectionOrderComparision.Irrespective, equalityComparer, comparer)
    {
    }

    public CollectionComparer(CollectionOrderComparision orderComparision, IEqualityComparer<T> equalityComparer)
        : this(orderComparision, equalityComparer, Comparer<T>.Default)
    {
    }

    public CollectionComparer(CollectionOrderComparision orderComparision, IEqualityComparer<T> equalityComparer, IComparer<T> comparer = null)
    {
        Comparision = orderComparision;
        // A null element comparer is rejected here, while a null ordering comparer on the next
        // line falls back to Comparer<T>.Default.
        ElementEqualityComparer = equalityComparer ?? throw new ArgumentNullException(nameof(equalityComparer));
        ElementComparer = comparer ?? Comparer<T>.Default;
    }

    public CollectionOrderComparision Comparision { get; }

    public IEqualityComparer<T> ElementEqualityComparer { get; }

    public IComparer<T> ElementComparer { get; }

    public bool Equals(IEnumerable<T> x, IEnumerable<T> y)
    {
        // The same instance, or both null, counts as equal without enumerating anything.
        if (x == y)
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        // Any value of the enumeration other than the two handled modes throws
        // NotImplementedException.
        var result = this.Comparision switch
        {
            CollectionOrderComparision.Respective => this.RespectiveOrderEquals(x, y),
            CollectionOrderComparision.Irrespective => this.IrrespectiveOrderEquals(x, y),
            _ => throw new NotImplementedException()
        };

        return result;
    }

    public int GetHashCode(IEnumerable<T> enumerable)
    {
        var hashCode = new HashCode();

        switch (this.Comparision)
        {
            case CollectionOrderComparision.Respective:
                {
                    // Null elements are skipped, so [a, null] and [a] hash alike; this is allowed
                    // because unequal sequences may share a hash.
                    foreach (var element in enumerable)
                    {
                        if (element is null)
                        {
                            continue;
                        }

                        hashCode.Add(element, this.ElementEqualityComparer);
                    }
                    break;

                }

            case CollectionOrderComparision.Irrespective:
                {
                    // Each element's hash (0 for null) is sorted before it is mixed in, so order
                    // cannot affect the result: hashes 5 then 3 are added as 3, 5 either way.
                    foreach (var element in enumerable.Select(i => i is not null ? this.ElementEqualityComparer.GetHashCode(i) : 0).OrderBy(i => i))
                    {
                        hashCode.Add(element);
                    }
                    break;

                }

            default: throw new NotImplementedException();
        };


        return hashCode.ToHashCode();
    }

    /// <summary>
    /// Equal only when both sequences have the same length and pairwise-equal elements at each
    /// position.
    /// </summary>
    private bool RespectiveOrderEquals(IEnumerable<T> first, IEnumerable<T> second) => first.SequenceEqual(second, this.ElementEqualityComparer);

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Local collection don't need to be disposed")]
    private bool IrrespectiveOrderEquals(IEnumerable<T> first, IEnumerable<T> second)
    {
        // Counts are compared only when both sides expose them; unequal counts fail at once, and
        // two empty collections pass without building any tallies.
        if (first is ICollection<T> firstCollection)
        {
            if (second is ICollection<T> secondCollection)
            {
                if (firstCollection.Count != secondCollection.Count)
                {
                    return false;
                }

                if (firstCollection.Count == 0)
                {
                    return true;
                }
            }
        }

        return !HaveMismatchedElement(first, second, this.ElementEqualityComparer);
    }

    private static bool HaveMismatchedElement(IEnumerable<T> first, IEnumerable<T> second, IEqualityComparer<T> equalityComparer)
    {
        var firstElementCounts = GetElementCounts(first, equalityComparer, out var firstNullCount);
        var secondElementCounts = GetElementCounts(second, equalityComparer, out var secondNullCount);

        // Differing null counts, or differing numbers of distinct keys, already mean the multisets
        // differ.
        if (firstNullCount != secondNullCount || firstElementCounts.Count != secondElementCounts.Count)
        {
            return true;
        }

        // With the distinct-key counts equal, it is enough to check that every key of the first
        // has the same tally in the second. A missing key leaves secondCount at 0, which never
        // equals a tally of at least 1. Example: {a, a, b} against {a, b, b} has two keys on each
        // side, but a is 2 versus 1, so they mismatch.
        foreach (var kvp in firstElementCounts)
        {
            _ = secondElementCounts.TryGetValue(kvp.Key, out var secondCount);

            if (kvp.Value != secondCount)
            {
                return true;
            }
        }

        return false;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Local collection don't need to be disposed")]
    private static NullableKeyDictionary<T, int> GetElementCounts(IEnumerable<T> enumerable, IEqualityComparer<T> equalityComparer, out int nullCount)
    {
        var dictionary = new NullableKeyDictionary<T, int>(equalityComparer);
        nullCount = 0;

        foreach (var element in enumerable)
        {
            // Nulls are tallied separately rather than used as dictionary keys.
            if (element is null)
            {
                nullCount++;
                continue;
            }

            // When the element is not yet present, count stays 0, so its first occurrence stores
            // 1.
            _ = dictionary.TryGetValue(element, out var count);
            count++;
            dictionary[element] = count;
        }

        return dictionary;
    }
}
