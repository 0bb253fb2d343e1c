/*
 * Holds VAT rate sets as a read-only list, dropping duplicates and sorting descending once in the
 * constructor, so indexing and enumeration just read the stored list.
 */
namespace VatRates;
using System.Collections;
using System.Collections.Immutable;
using CommunityToolkit.Diagnostics;
using Utilities;

internal sealed class VatRateCollection : IReadOnlyList<VatRateSet>
{
    private readonly IReadOnlyList<VatRateSet> _collection;

    public VatRateCollection(IEnumerable<VatRateSet> collection)
    {
        Guard.IsNotNull(collection);
        // Sorting uses VatRateSet's default ordering; ToImmutableList runs the whole pipeline
        // here, so later changes to the source aren't seen.
        _collection = collection
            .Distinct(IdentityComparer<VatRateSet>.Instance)
            .OrderByDescending(static e => e)
            .ToImmutableList();
    }

    public int Count => _collection.Count;

    public VatRateSet this[int index] => _collection[index];

    public IEnumerator<VatRateSet> GetEnumerator()
    {
        return _collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
