/*
 * Describes the difference between two collections as created items, updated old and new pairs,
 * and deleted items. Both static Create overloads return a shared Empty delta when the arguments
 * are the same reference. Otherwise they defer to GetDelta, passing either the given element
 * comparer or one from EqualityComparerBuilder that compares projected keys.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Linq
{
    public abstract class CollectionDelta
    {
        public static CollectionDelta<T> Create<T, U>(IEnumerable<T> originalItems, IEnumerable<T> newItems, Func<T, U> selector, IEqualityComparer<U> comparer = null)
        {
            // This is a reference check only: two distinct sequences with identical contents still
            // go through GetDelta, and two null arguments also return Empty.
            if (originalItems == newItems)
                return CollectionDelta<T>.Empty;

            return originalItems.GetDelta(newItems, CyroRex.Portos.Core.Comparers.EqualityComparerBuilder.By(selector, comparer));
        }

        public static CollectionDelta<T> Create<T>(IEnumerable<T> originalItems, IEnumerable<T> newItems, IEqualityComparer<T> comparer = null)
        {
            if (originalItems == newItems)
                return CollectionDelta<T>.Empty;

            return originalItems.GetDelta(newItems, comparer);
        }
    }

    public sealed class CollectionDelta<T> : CollectionDelta
    {
        private static readonly IReadOnlyList<T> EmptyReadOnlyList = new ReadOnlyCollection<T>(new List<T>());
        private static readonly IReadOnlyList<(T oldValue, T newValue)> EmptyReadOnlyTupleList = new ReadOnlyCollection<(T oldValue, T newValue)>(new List<(T oldValue, T newValue)>());

        /// <summary>
        /// Shared instance whose three lists are empty read-only wrappers, so nothing can be added
        /// through it.
        /// </summary>
        public static readonly CollectionDelta<T> Empty = new CollectionDelta<T>(EmptyReadOnlyList, EmptyReadOnlyTupleList, EmptyReadOnlyList);

        /// <summary>
        /// All three lists are required and null is rejected, so consumers can enumerate them
        /// without null checks.
        /// </summary>
        public CollectionDelta(IReadOnlyList<T> created, IReadOnlyList<(T oldValue, T newValue)> updated, IReadOnlyList<T> deleted)
        {
            Created = created ?? throw new ArgumentNullException(nameof(created));
            Updated = updated ?? throw new ArgumentNullException(nameof(updated));
            Deleted = deleted ?? throw new ArgumentNullException(nameof(deleted));
        }

        public IReadOnlyList<T> Created { get; }
        public IReadOnlyList<(T oldValue, T newValue)> Updated { get; }
        public IReadOnlyList<T> Deleted { get; }
    }
}
