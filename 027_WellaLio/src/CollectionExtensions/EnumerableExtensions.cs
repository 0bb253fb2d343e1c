/*
 * LINQ helpers for excluding items, adding many items to a collection and snapshotting a sequence.
 * Several of them compare elements with IdentityComparer<T> instead of the default equality.
 */
using System.Collections.Generic;
using Utilities;

namespace CollectionExtensions
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Uses the default comparer. Like every Except call, it also drops duplicates from the
        /// result, so [a, b, b, c] without c yields [a, b].
        /// </summary>
        public static IEnumerable<T> ExceptItem<T>(this IEnumerable<T> source, T item)
        {
            var excluded = new List<T>() {item};
            return global::System.Linq.Enumerable.Except(source, excluded);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T t in items)
            {
                collection.Add(t);
            }
        }

        public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> source)
        {
            return global::System.Linq.Enumerable.ToList(source).AsReadOnly();
        }

        public static IEnumerable<T> DistinctWithDefaultComparer<T>(this IEnumerable<T> source)
        {
            // Duplicates are judged by IdentityComparer<T>.Instance, not by T's own Equals.
            return global::System.Linq.Enumerable.Distinct(source, IdentityComparer<T>.Instance);
        }

        public static IEnumerable<T> ExceptOfType<T>(this IEnumerable<T> source, IEnumerable<T> excluded)
        {
            return global::System.Linq.Enumerable.Except(source, excluded, IdentityComparer<T>.Instance);
        }

        /// <summary>
        /// Only elements of excluded that are of type T take part; the others can never match and
        /// are ignored.
        /// </summary>
        public static IEnumerable<T> ExceptOfType<T, U>(this IEnumerable<T> source, IEnumerable<U> excluded) where T : U
        {
            return global::System.Linq.Enumerable.Except(source, global::System.Linq.Enumerable.OfType<T>(excluded), IdentityComparer<T>.Instance);
        }
    }
}
