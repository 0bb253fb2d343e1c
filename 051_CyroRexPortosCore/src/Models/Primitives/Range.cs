/*
 * Models a possibly open interval of value-type items, where a missing From or To bound stands for
 * an open end. The constructors all funnel into the three-argument one, which stores the comparer
 * and rejects reversed bounds. Contains, IsDegenerate, Union and Intersection all order values
 * through that comparer, or through a fresh DefaultComparer when none is given. Union and
 * Intersection are protected helpers that take a factory, so a derived range type can build
 * results of its own type. Equality and hashing look only at the two bounds and ignore the
 * comparer.
 */
using System;
using System.Collections.Generic;
using CyroRex.Portos.Core.Comparers;

namespace CyroRex.Portos.Core.Models.Primitives
{
    public class Range<T> : IEquatable<Range<T>>
        where T : struct, IComparable
    {
        /// <summary>
        /// Fixed at construction and used for every ordering check on this instance; the equality
        /// methods below do not use it.
        /// </summary>
        private readonly IComparer<T> comparer;

        /// <summary>
        /// Both bounds are null, so the range is unbounded and Contains accepts every value.
        /// </summary>
        public Range()
            : this(null, (T?)null)
        {
        }

        public Range(IComparer<T> comparer)
            : this(null, null, comparer)
        {
        }

        /// <summary>
        /// A single value gives a degenerate range, for example Range(5) gives 5 - 5.
        /// </summary>
        public Range(T? value)
            : this(value, value)
        {
        }

        public Range(T? value, IComparer<T> comparer)
            : this(value, value, comparer)
        {
        }

        public Range(T? from, T? to)
            : this(from, to, new DefaultComparer<T>())
        {
        }

        public Range(T? from, T? to, IComparer<T> comparer)
        {
            // The comparer must be set before the bound check below, which depends on it.
            this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));

            // Reversed bounds are rejected only when both are present, so (7, null) and (null, 3)
            // are accepted as half-open ranges.
            if (from.HasValue && to.HasValue && this.comparer.Compare(from.Value, to.Value) > 0)
            {
                throw new ArgumentException("Neplatná hodnota.", nameof(to));
            }

            this.From = from;
            this.To = to;
        }

        public T? From { get; }

        public T? To { get; }

        public bool IsSpecified()
        {
            return this.From.HasValue || this.To.HasValue;
        }

        public bool IsBounded()
        {
            return this.From.HasValue && this.To.HasValue;
        }

        public bool IsUnbounded()
        {
            return !this.From.HasValue && !this.To.HasValue;
        }

        /// <summary>
        /// Only a bounded range can be degenerate; a half-open or unbounded range returns false.
        /// </summary>
        public bool IsDegenerate()
        {
            return this.IsBounded()
                ? this.comparer.Compare(this.From.Value, this.To.Value) == 0
                : false;
        }

        /// <summary>
        /// Both ends are inclusive, and a missing bound rejects nothing; for example [3, 5]
        /// contains 3 and 5 but not 6.
        /// </summary>
        public bool Contains(T value)
        {
            if (this.From.HasValue)
            {
                if (this.comparer.Compare(value, this.From.Value) < 0)
                {
                    return false;
                }
            }

            if (this.To.HasValue)
            {
                if (this.comparer.Compare(value, this.To.Value) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adapts a two-argument factory so it can use the comparer-taking overload, with a new
        /// DefaultComparer.
        /// </summary>
        protected static TRange Union<TRange, TValue>(TRange x, TRange y, Func<TValue?, TValue?, TRange> factory)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            return Union(x, y, new DefaultComparer<TValue>(), (from, to, comparer) => factory(from, to));
        }

        protected static TRange Union<TRange, TValue>(TRange x, TRange y, IComparer<TValue> comparer, Func<TValue?, TValue?, IComparer<TValue>, TRange> factory)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            if (x is null)
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (y is null)
            {
                throw new ArgumentNullException(nameof(y));
            }

            if (comparer is null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            // An unbounded operand already covers everything, so that same instance is returned
            // and the factory is not called.
            if (x.IsUnbounded())
            {
                return x;
            }

            if (y.IsUnbounded())
            {
                return y;
            }

            // The lower of the two From values is kept, and a missing From wins because it is
            // open; ties keep x.From.
            var from = !x.From.HasValue
                ? x.From
                : !y.From.HasValue
                    ? y.From
                    : comparer.Compare(x.From.Value, y.From.Value) <= 0
                        ? x.From
                        : y.From;

            // The higher To is kept, and a missing To wins in the same way.
            var to = !x.To.HasValue
                ? x.To
                : !y.To.HasValue
                    ? y.To
                    : comparer.Compare(x.To.Value, y.To.Value) >= 0
                        ? x.To
                        : y.To;

            // Gaps are not checked, so the result is the smallest covering range; for example [1,
            // 2] and [5, 6] give [1, 6].
            return factory(from, to, comparer);
        }

        protected static TRange Intersection<TRange, TValue>(TRange x, TRange y, Func<TValue?, TValue?, TRange> factory)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            return Intersection(x, y, new DefaultComparer<TValue>(), (from, to, comparer) => factory(from, to));
        }

        protected static TRange Intersection<TRange, TValue>(TRange x, TRange y, IComparer<TValue> comparer, Func<TValue?, TValue?, IComparer<TValue>, TRange> factory)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            var values = GetIntersectionValues(x, y, comparer);

            if (values is null)
            {
                // Disjoint inputs produce default, which is null for the reference type TRange,
                // rather than an empty range.
                return default;
            }

            return factory(values.Item1, values.Item2, comparer);
        }

        protected static bool HasIntersection<TRange, TValue>(TRange x, TRange y)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            return GetIntersectionValues(x, y, new DefaultComparer<TValue>()) != null;
        }

        protected static bool HasIntersection<TRange, TValue>(TRange x, TRange y, IComparer<TValue> comparer)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            return GetIntersectionValues(x, y, comparer) != null;
        }

        /// <summary>
        /// Returns the overlapping bounds, or null when there is no overlap; both Intersection and
        /// HasIntersection rely on this null signal.
        /// </summary>
        private static Tuple<TValue?, TValue?> GetIntersectionValues<TRange, TValue>(TRange x, TRange y, IComparer<TValue> comparer)
            where TRange : Range<TValue>
            where TValue : struct, IComparable
        {
            if (x is null)
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (y is null)
            {
                throw new ArgumentNullException(nameof(y));
            }

            if (comparer is null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            // An unbounded operand leaves the other range's bounds unchanged.
            if (x.IsUnbounded())
            {
                return new Tuple<TValue?, TValue?>(y.From, y.To);
            }

            if (y.IsUnbounded())
            {
                return new Tuple<TValue?, TValue?>(x.From, x.To);
            }

            var xFrom = x.From;
            var xTo = x.To;

            var yFrom = y.From;
            var yTo = y.To;

            // The later From wins, and a missing From takes the other side's. The earlier To wins
            // in the same way; for example [1, 5] and [3, 8] give From 3 and To 5.
            var from = xFrom.HasValue && yFrom.HasValue ? comparer.Compare(xFrom.Value, yFrom.Value) >= 0 ? xFrom : yFrom : xFrom ?? yFrom;
            var to = xTo.HasValue && yTo.HasValue ? comparer.Compare(xTo.Value, yTo.Value) <= 0 ? xTo : yTo : xTo ?? yTo;

            // Overlap only fails when both bounds exist and are reversed; for example [1, 2] and
            // [5, 6] give From 5 and To 2, so the result is null. If either bound is open, the
            // ranges always overlap.
            var hasIntersection = from.HasValue && to.HasValue
                ? comparer.Compare(from.Value, to.Value) <= 0
                : true;

            if (!hasIntersection)
            {
                return null;
            }

            return new Tuple<TValue?, TValue?>(from, to);
        }

        public override string ToString()
        {
            return $"{this.From} - {this.To}";
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.From, this.To);
        }

        public override bool Equals(object obj)
        {
            // A derived range type also matches here, so it compares equal to a base range with
            // the same bounds.
            return obj is Range<T> value && this.Equals(value);
        }

        public bool Equals(Range<T> other)
        {
            return Equals(this, other);
        }

        public static bool Equals(Range<T> x, Range<T> y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // Two null references were already handled as equal by the ReferenceEquals check
            // above.
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return Equals(x.From, y.From) && Equals(x.To, y.To);
        }

        private static bool Equals(T? x, T? y)
        {
            if (!x.HasValue && !y.HasValue)
            {
                return true;
            }

            if (x.HasValue ^ y.HasValue)
            {
                return false;
            }

            if (!x.HasValue)
            {
                return false;
            }

            // Here y is boxed; because it has a value, it boxes as a plain T, which T's CompareTo
            // accepts.
            return x.Value.CompareTo(y) == 0;
        }
    }
}
