/*
 * Extension helpers over sequences and read-only lists, declared in System.Linq so they are
 * visible wherever LINQ is imported. They cover conditional ordering, bulk validation, pairing
 * equal elements of two collections, inclusive index ranges, contiguous-run search, null
 * filtering, wrapping into collection types and summing foreign prices as domestic prices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace System.Linq
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Sorts only when every item has a sequence number that is set and not default; otherwise
        /// the input is returned unsorted with ordered false. An empty input passes All and reports
        /// ordered true. The sort is deferred.
        /// </summary>
        public static IEnumerable<T> TryOrderBySequenceNumber<T>(this IEnumerable<T> self, out bool ordered) where T : IMayHaveSequenceNumber
        {
            if (self.All(i => i.SequenceNumber.HasValue && i.SequenceNumber.Value != default))
            {
                ordered = true;
                return self.OrderBy(i => i.SequenceNumber!.Value);
            }

            ordered = false;
            return self;
        }

        /// <summary>
        /// Calls each item's ValidateAndThrow in order; if one throws, later items are not checked.
        /// </summary>
        public static void ValidateAndThrow(this IEnumerable<IValidatableObject> self)
        {
            foreach (var item in self)
                item.ValidateAndThrow();
        }

        public static CollectionDelta<TElement> GetDelta<TElement>(this IEnumerable<TElement> self, IEnumerable<TElement> other)
        {
            return self.GetDelta(other, EqualityComparer<TElement>.Default);
        }

        /// <summary>
        /// Works on list copies. Each element of other takes the first still-unmatched equal
        /// element of self, and both are removed and stored as a pair, so duplicates match one to
        /// one. Example: self [1, 2, 2] and other [2, 3] give pairs [(2, 2)], other left [3] and
        /// self left [1, 2], passed to CollectionDelta in that order.
        /// </summary>
        public static CollectionDelta<TElement> GetDelta<TElement>(this IEnumerable<TElement> self, IEnumerable<TElement> other, IEqualityComparer<TElement>? comparer = default)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (other == null) throw new ArgumentNullException(nameof(other));
            if (comparer is null) comparer = EqualityComparer<TElement>.Default;

            var selfItems = self.ToList();
            var otherItems = other.ToList();
            var pairs = new List<(TElement, TElement)>();

            // Iterates a copy because matched items are removed from otherItems inside the loop.
            foreach (var item in otherItems.ToList())
            {
                var matchIndex = selfItems.FindIndex(i => comparer.Equals(i, item));
                var match = matchIndex >= 0 ? selfItems[matchIndex] : default!;

                // For reference types a null self element can never be matched here, because a
                // null match is treated as no match. For value types the null check always passes,
                // so only the index decides whether a match was found.
                if (matchIndex >= 0 && match is not null)
                {
                    selfItems.Remove(match);
                    otherItems.Remove(item);
                    pairs.Add((match, item));
                }
            }

            return new CollectionDelta<TElement>(otherItems, pairs, selfItems);
        }

        /// <summary>
        /// Bounds are inclusive. A null From means 0 and a null To means the last index, and both
        /// must lie in 0..Count-1, so an empty list always throws. Example: Count 5, From 1 and To
        /// 3 skip 1 and take 3. A From above To yields an empty list.
        /// </summary>
        public static IReadOnlyList<T> GetRange<T>(this IReadOnlyList<T> self, Range<int> range)
        {
            var rangeFrom = range.From ?? 0;
            var rangeTo = range.To ?? self.Count - 1;

            if ((rangeFrom < 0 || rangeFrom > self.Count - 1) ||
                (rangeTo < 0 || rangeTo > self.Count - 1))
                throw new ArgumentException("Invalid range.", nameof(range));

            return self
                .Skip(rangeFrom)
                .Take(rangeTo - rangeFrom + 1)
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Finds contiguous runs. Each index in other that equals self[0] is tried as a start, and
        /// a full match records the inclusive range start..start+Count-1. Overlapping runs all
        /// count. Example: self [1, 1] and other [1, 1, 1] give (0,1) and (1,2), while the start at
        /// 2 runs past the end.
        /// </summary>
        public static bool IsSubsequenceOf<T>(this IReadOnlyList<T> self, IReadOnlyList<T> other, out IEnumerable<Range<int>> occurrences, IEqualityComparer<T>? comparer = default)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (other == null) throw new ArgumentNullException(nameof(other));
            if (comparer is null) comparer = EqualityComparer<T>.Default;
            if (self.Count == 0) throw new ArgumentException("Collection contains no elements.", nameof(self));
            if (other.Count == 0) throw new ArgumentException("Collection contains no elements.", nameof(other));

            var list = new List<Range<int>>();
            // Set before the early return, so a longer self yields false with an empty list.
            occurrences = list;

            if (self.Count > other.Count) return false;

            T item = self[0];

            foreach (var index in other
                .Select((i, index) => (index, result: comparer.Equals(item, i)))
                .Where(i => i.result)
                .Select(i => i.index))
            {
                for (var i = 0; i < self.Count; i++)
                {
                    var selfItem = self[i];

                    if (index + i >= other.Count)
                        break;

                    var otherItem = other.ElementAtOrDefault(index + i);

                    if (!comparer.Equals(selfItem, otherItem))
                        break;

                    if (i + 1 == self.Count)
                    {
                        var occurrence = new Range<int>(index, index + i);
                        list.Add(occurrence);
                    }
                }
            }

            return list.Count > 0;
        }

        internal static Collection<T> ToCollection<T>(this IEnumerable<T> self)
        {
            Collection<T> collection = new Collection<T>();
            collection.AddRange(self);
            return collection;
        }

        /// <summary>
        /// The object cast makes this a plain null test; the trailing ! removes the nullable
        /// annotation from the result.
        /// </summary>
        internal static IEnumerable<TSource> WhereNotNull<TSource>(this IEnumerable<TSource?> source) where TSource : class
        {
            return source.Where(i => (object?)i != null)!;
        }

        internal static IEnumerable<TSource> SelectValue<TSource>(this IEnumerable<TSource?> source) where TSource : struct
        {
            return source.Where(i => i.HasValue).Select(i => i!.Value);
        }

        public static DomainObjectList<TSource> ToDomainObjectList<TSource>(this IEnumerable<TSource> source) where TSource : DomainObject
        {
            return new DomainObjectList<TSource>(source.ToList());
        }

        public static Price SumToDomesticPriceOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, ForeignPrice> foreignPriceSelector, string defaultCurrencyLabel)
        {
            return source
                .Select(i => foreignPriceSelector(i))
                .SumToDomesticPriceOrDefault(defaultCurrencyLabel);
        }

        /// <summary>
        /// Converts each price to domestic before summing. The overload below sums with Sum and
        /// returns a nullable Price.
        /// </summary>
        public static Price SumToDomesticPriceOrDefault(this IEnumerable<ForeignPrice> source, string defaultCurrencyLabel)
        {
            return source
                .Select(i => i.ToDomesticPrice())
                .SumOrCreateDefault(defaultCurrencyLabel);
        }

        public static Price? SumToDomesticPriceOrDefault(this IEnumerable<ForeignPrice> source)
        {
            return source
                .Select(i => i.ToDomesticPrice())
                .Sum();
        }

        /// <summary>
        /// Returns the first Plu whose Code and StockName both equal pluId's, or null when none
        /// does; a null source throws.
        /// </summary>
        public static Plu? FirstOrDefault(this IEnumerable<Plu> source, PluId pluId)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            foreach (var plu in source)
            {
                if (plu.Code == pluId.Code &&
                    plu.StockName == pluId.StockName)
                {
                    return plu;
                }
            }

            return default;
        }
    }
}
