/*
 * Sequence helpers: drop one item, add many items to a collection, copy into a read-only list, and
 * remove duplicates by object identity instead of by Equals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WellaLio.Infrastructure.Storage.Core.Extensions
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Identity comparer: two distinct objects stay distinct even when their Equals override
        /// calls them equal, and RuntimeHelpers.GetHashCode ignores any GetHashCode override, so
        /// hashing agrees with that equality.
        /// </summary>
        internal sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T>
        {
            public static ReferenceEqualityComparer<T> Instance { get; } = new ReferenceEqualityComparer<T>();

            public bool Equals(T x, T y) => ReferenceEquals(x, y);

            public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
        }

        public static IEnumerable<T> Except<T>(this IEnumerable<T> self, T item)
        {
            var itemAsList = new List<T> { item };
            // Enumerable.Except is a set difference, so duplicates in self collapse as well: [a,
            // a, b] minus b yields [a].
            return Enumerable.Except(self, itemAsList);
        }

        public static void AddRange<T>(this ICollection<T> self, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                self.Add(item);
            }
        }

        public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> self) => self.ToList().AsReadOnly();

        public static IEnumerable<T> DistinctByObjectReference<T>(this IEnumerable<T> self) =>
            self.Distinct(ReferenceEqualityComparer<T>.Instance);
    }
}
