/*
 * Compares flat key/value dictionaries without regard to order. It sorts both by ordinal key and
 * then by value, and compares them position by position. The hash folds the same sorted sequence,
 * so equal dictionaries hash alike whatever their insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Configuration
{
    public sealed class MetaDataComparer : IEqualityComparer<IDictionary<string, MetaValue>>
    {
        public static readonly MetaDataComparer Instance = new MetaDataComparer();

        public bool Equals(IDictionary<string, MetaValue>? x, IDictionary<string, MetaValue>? y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            // Checking Count first skips sorting on a size mismatch and ensures both arrays can be
            // indexed up to count.
            if (x.Count != y.Count) return false;

            KeyValuePair<string, MetaValue>[] xSorted = Sort(x).ToArray();
            KeyValuePair<string, MetaValue>[] ySorted = Sort(y).ToArray();

            int count = x.Count;

            for (int i = 0; i < count; i++)
            {
                KeyValuePair<string, MetaValue> left = xSorted[i];
                KeyValuePair<string, MetaValue> right = ySorted[i];

                if (!ReadOnlyMetaBase.KeyComparer.Equals(left.Key, right.Key)) return false;
                if (!MetaValue.Equals(left.Value, right.Value)) return false;
            }

            return true;
        }

        public int GetHashCode(IDictionary<string, MetaValue>? dict)
        {
            if (dict is null) return 0;

            var hashCode = new System.HashCode();

            // Sorting first is needed because HashCode.Add depends on order, and dictionary
            // enumeration order is not fixed.
            foreach(KeyValuePair<string, MetaValue> item in Sort(dict))
            {
                hashCode.Add(item.Key, ReadOnlyMetaBase.KeyComparer);
                hashCode.Add(item.Value);
            }

            return hashCode.ToHashCode();
        }

        private static IOrderedEnumerable<KeyValuePair<string, MetaValue>> Sort(IDictionary<string, MetaValue> items)
        {
            return items
                .OrderBy(i => i.Key, ReadOnlyMetaBase.KeyComparer)
                .ThenBy(i => i.Value);
        }
    }
}
