/*
 * Compares two key-to-MetaValue maps by content regardless of insertion order. Both sides are
 * sorted by ordinal key and then by value, and compared pair by pair. The hash is built from the
 * same sorted sequence, so equal maps hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Configuration;

internal sealed class MetaDataComparer : IEqualityComparer<IDictionary<string, MetaValue>>
{
	public static readonly MetaDataComparer Instance = new MetaDataComparer();

	public bool Equals(IDictionary<string, MetaValue> x, IDictionary<string, MetaValue> y)
	{
		if (object.ReferenceEquals(x, y)) {
			return true;
		}
		// Maps with different counts can never match, so this check skips the cost of sorting.
		if (x == null || y == null || x.Count != y.Count) {
			return false;
		}
		System.Collections.Generic.KeyValuePair<string, MetaValue>[] left = Sort(x).ToArray();
		System.Collections.Generic.KeyValuePair<string, MetaValue>[] right = Sort(y).ToArray();
		int count = x.Count;
		for (int i = 0; i < count; i++) {
			System.Collections.Generic.KeyValuePair<string, MetaValue> leftItem = left[i];
			System.Collections.Generic.KeyValuePair<string, MetaValue> rightItem = right[i];
			if (!ReadOnlyMetaBase.KeyComparer.Equals(leftItem.Key, rightItem.Key)) {
				return false;
			}
			if (!MetaValue.Equals(leftItem.Value, rightItem.Value)) {
				return false;
			}
		}
		return true;
	}

	public int GetHashCode(IDictionary<string, MetaValue> dict)
	{
		if (dict == null) {
			return 0;
		}
		// A null map hashes to 0. For maps filled as {b, a} and as {a, b}, the pairs are added in
		// the order a, b, which gives both the same hash.
		HashCode hashCode = default(HashCode);
		foreach (KeyValuePair<string, MetaValue> item in Sort(dict)) {
			hashCode.Add(item.Key, ReadOnlyMetaBase.KeyComparer);
			hashCode.Add(item.Value);
		}
		return hashCode.ToHashCode();
	}

	private static IOrderedEnumerable<System.Collections.Generic.KeyValuePair<string, MetaValue>> Sort(IDictionary<string, MetaValue> items)
	{
		return items
			.OrderBy((System.Collections.Generic.KeyValuePair<string, MetaValue> i) => i.Key, ReadOnlyMetaBase.KeyComparer)
			.ThenBy((System.Collections.Generic.KeyValuePair<string, MetaValue> i) => i.Value);
	}
}
