/*
 * Extension helpers over sequences and collections: duplicate checks, conversion to dictionaries
 * and read-only wrappers, bulk adds, string joins, distinct-by-key, index lookup, iteration with
 * and without an index, emptiness tests, grouping duplicates and removing one matching item. The
 * methods share no state, and each enumerates its source through a foreach or a LINQ operator.
 */
namespace CyroRex.Collections.Extensions;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public static class EnumerableExtensions
{
    public static bool ContainsDuplicate<T>(this IEnumerable<T> self) => self.ContainsDuplicate(EqualityComparer<T>.Default);

    public static bool ContainsDuplicate<T>(this IEnumerable<T> self, IEqualityComparer<T> comparer)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        // The source is materialised once, so the distinct count and the total count come from the
        // same single enumeration.
        var elements = self.ToList();

        return elements.Distinct(comparer).Count() != elements.Count;
    }

    /// <summary>
    /// Duplicate keys make the inner LINQ ToDictionary call throw ArgumentException; the
    /// intermediate dictionary is then copied into the one returned.
    /// </summary>
    public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source) =>
        new(source.ToDictionary(i => i.Key, i => i.Value));

    /// <summary>
    /// The read-only wrapper sits over a dictionary built here, so no caller holds a reference
    /// through which it could change.
    /// </summary>
    public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source) =>
        new(source.ToDictionary(i => i.Key, i => i.Value));

    /// <summary>
    /// Wraps the given list without copying, so later changes to the list show through the wrapper.
    /// </summary>
    public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IList<TSource> source) => new(source);

    /// <summary>
    /// Unlike the IList overload, this copies the elements first, so the result is a snapshot.
    /// </summary>
    public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IEnumerable<TSource> source) => new(source.ToList());

    public static bool IsEmpty<T>(this ICollection<T> self) => self.Count == 0;

    public static bool IsNotEmpty<T>(this ICollection<T> self) => !self.IsEmpty();

    /// <summary>
    /// Lets callers pass items inline, as in AddRange(a, b, c).
    /// </summary>
    public static void AddRange<T>(this ICollection<T> self, params T[] items) => self.AddRange(items.AsEnumerable());

    public static void AddRange<T>(this ICollection<T> self, IEnumerable<T> items)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        foreach (var item in items)
        {
            self.Add(item);
        }
    }

    public static string Join<TSource>(this IEnumerable<TSource> self, Func<TSource, string> keySelector, string separator)
    {
        var joinedKeys = self.Select(keySelector).Join(separator);

        return string.Join(separator, joinedKeys);
    }

    public static string Join(this IEnumerable<string> self, string separator)
    {
        var array = self.ToArray();

        return string.Join(separator, array);
    }

    /// <summary>
    /// Lazy: elements are yielded as enumeration reaches them. The first element for each key is
    /// kept under the default key comparer, and any later element with an already-seen key is
    /// dropped.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        var seenKeys = new HashSet<TKey>();
        foreach (var element in source)
        {
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }

    /// <summary>
    /// Returns the zero-based position of the first item the predicate accepts and stops there, or
    /// -1 when no item matches.
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
    {
        var index = 0;
        foreach (var item in collection)
        {
            if (predicate(item))
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    public static int IndexOf<T>(this IEnumerable<T> source, T value)
    {
        var index = 0;
        // Uses the default equality of T, so reference types without an Equals override match by
        // reference.
        var comparer = EqualityComparer<T>.Default;
        foreach (var item in source)
        {
            if (comparer.Equals(item, value))
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    public static void ForEach<T>(this IEnumerable<T> self, Action<T> action)
    {
        foreach (var item in self)
        {
            action(item);
        }
    }

    /// <summary>
    /// The foreach casts each item to T, so an item of another type throws InvalidCastException.
    /// </summary>
    public static void ForEach<T>(this IEnumerable self, Action<T> action)
    {
        foreach (T item in self)
        {
            action(item);
        }
    }

    public static void ForEach(this IEnumerable self, Action<object> action)
    {
        foreach (var item in self)
        {
            action(item);
        }
    }

    /// <summary>
    /// The index passed to the action starts at 0 and rises by one per item.
    /// </summary>
    public static void ForEach<T>(this IEnumerable self, Action<int, T> action)
    {
        var i = 0;
        foreach (T item in self)
        {
            action(i++, item);
        }
    }

    public static void ForEach(this IEnumerable self, Action<int, object> action)
    {
        var i = 0;
        foreach (var item in self)
        {
            action(i++, item);
        }
    }

    /// <summary>
    /// Any stops after the first element, so this never walks the whole sequence.
    /// </summary>
    public static bool IsEmpty<T>(this IEnumerable<T> self) => !self.Any();

    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? self)
    {
        return self == null || self.IsEmpty();
    }

    public static bool IsNotEmpty<T>(this IEnumerable<T> self) => !self.IsEmpty();

    public static bool IsNotNullOrEmpty<T>(this IEnumerable<T>? self) => self is not null && self.Any();

    public static IEnumerable<IGrouping<TKey, T>> Duplicates<T, TKey>(this IEnumerable<T> self, Func<T, TKey> selector)
    {
        // Deferred: the grouping runs when the result is enumerated and yields only keys that
        // occur more than once, each with all its elements.
        return self.GroupBy(selector).Where(group => group.Count() > 1);
    }

    public static ArrayList ToArrayList(this IEnumerable self)
    {
        var arrayList = new ArrayList();

        foreach (var item in self)
        {
            arrayList.Add(item);
        }

        return arrayList;
    }

    public static bool RemoveSingleWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(nameof(collection));
        }

        if (predicate == null)
        {
            throw new ArgumentNullException(nameof(predicate));
        }

        // SingleOrDefault throws InvalidOperationException when more than one element matches, so
        // this removes only a unique match.
        var result = collection.SingleOrDefault(predicate);
        // A default result means either no match or a match equal to default. Rechecking the
        // predicate tells these apart for value types, while a null result is always treated as no
        // match.
        if (result == null || !predicate(result))
        {
            return false;
        }

        // Remove deletes the first element equal to result under the collection's own equality.
        return collection.Remove(result);
    }

    public static bool RemoveFirstWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(nameof(collection));
        }

        if (predicate == null)
        {
            throw new ArgumentNullException(nameof(predicate));
        }

        // Unlike the single variant, several matches are allowed, and only the first is removed.
        var result = collection.FirstOrDefault(predicate);
        if (result == null || !predicate(result))
        {
            return false;
        }

        return collection.Remove(result);
    }
}
