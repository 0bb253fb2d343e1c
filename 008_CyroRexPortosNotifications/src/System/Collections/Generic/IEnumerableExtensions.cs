/*
 * Lazy distinct-by-key filter that yields the first item for each key in source order. For keys
 * "c1", "c2", "c1" it yields the first two items. A null key counts as a key, so only one item
 * with a null key passes.
 */
namespace System.Collections.Generic
{
    internal static class IEnumerableExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return DistinctBy(source, keySelector, EqualityComparer<TKey>.Default);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, EqualityComparer<TKey> equalityComparer)
        {
            var seenKeys = new HashSet<TKey>(equalityComparer);

            foreach (var item in source)
            {
                // HashSet.Add returns false for a key already seen, which skips later duplicates
                // without a separate lookup.
                if (seenKeys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}
