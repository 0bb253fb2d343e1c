using CyroRex.mPOS.Core.Builders;
using CyroRex.mPOS.Core.Comparers;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models.Primitives
{
    /// <summary>
    /// <para>Contains value range with capability to check if the value is within specified range or not. Range bounds are inclusive.</para>
    /// </summary>
    /// <typeparam name="T">Any value type with <see cref="IComparable"/> implementation (primitive types and structures except Nullable type).</typeparam>
    public class Range<T> : IEquatable<Range<T>>
        where T : struct, IComparable
    {
        private readonly IComparer<T> comparer;

        #region Constructors
        public Range()
            : this(null, null)
        {
        }
        public Range(IComparer<T> comparer)
            : this(null, null, comparer)
        {
        }
        public Range(T? from, T? to)
            : this(from, to, new DefaultComparer<T>())
        {
        }
        /// <summary>
        /// Equal bounds are allowed. A missing bound means the range is open on that side, and that
        /// bound is not compared.
        /// </summary>
        public Range(T? from, T? to, IComparer<T> comparer)
        {
            this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
            
            if (from.HasValue && to.HasValue)
            {
                // From greater than To throws, so a range with both bounds is never empty.
                if (this.comparer.Compare(from.Value, to.Value) > 0)
                    throw new ArgumentException("Neplatná hodnota.", nameof(to));
            }

            this.From = from;
            this.To = to;
        }
        #endregion

        #region Properties
        public T? From { get; }

        public T? To { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Vrací true, pokud je specifikováno From nebo To. Jinak false.
        /// </summary>
        public bool IsSpecified()
        {
            return this.From.HasValue || this.To.HasValue;
        }
        /// <summary>
        /// Vrací true, pokud je From i To specifikováno. Jinak false.
        /// </summary>
        public bool IsBounded()
        {
            return this.From.HasValue && this.To.HasValue;
        }
        /// <summary>
        /// Vrací true, pokud není specifikováno ani From ani To.
        /// </summary>
        public bool IsUnbounded()
        {
            return !this.From.HasValue && !this.To.HasValue;
        }
        /// <summary>
        /// Vrací true, pokud je From i To specifikováno a zároveň je From i To jsou stejné.
        /// </summary>
        public bool IsDegenerate()
        {
            // A range with a missing bound is never degenerate.
            if (this.IsBounded())
                return this.comparer.Compare(this.From.Value, this.To.Value) == 0;

            return false;
        }
        /// <summary>
        /// Both bounds are inclusive: [3, 5] contains 3 and 5 but not 6. A missing bound accepts
        /// any value on that side.
        /// </summary>
        public bool Contains(T value)
        {
            // From
            if (this.From != null)
            {
                if (this.comparer.Compare(value, this.From.Value) < 0)
                    return false;
            }
            // To
            if (this.To != null)
            {
                if (this.comparer.Compare(value, this.To.Value) > 0)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// A null other throws ArgumentNullException.
        /// </summary>
        public Range<T> IntersectWith(Range<T> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            return Range<T>.Intersection(this, other, this.comparer);
        }
        /// <summary>
        /// A null other throws ArgumentNullException from Intersection.
        /// </summary>
        public bool HasIntersectionWith(Range<T> other)
        {
            return Range<T>.HasIntersection(this, other, this.comparer);
        }
        #endregion

        #region Static Methods
        // https://en.wikipedia.org/wiki/Intersection_(set_theory)
        public static Range<T> Intersection(Range<T> x, Range<T> y)
        {
            return Range<T>.Intersection(x, y, new DefaultComparer<T>());
        }
        /// <summary>
        /// Returns the overlap, or null when the ranges do not overlap.
        /// </summary>
        public static Range<T> Intersection(Range<T> x, Range<T> y, IComparer<T> comparer)
        {
            if (x == null)
                throw new ArgumentNullException(nameof(x));
            if (y == null)
                throw new ArgumentNullException(nameof(y));
            if (comparer == null)
                throw new ArgumentNullException(nameof(comparer));

            // NOTE:Pokud je jedna z mezí nedefinována, pak může dojít k těmto výsledkům:
            //      [-∞, 1] a [3, +∞] => [3, 1]
            //      [3, +∞] a [-∞, 1] => [3, 1]
            //      [-∞, +∞] a [-∞, +∞] ...
            // Je tedy nutno důkladně řešit případ, kdy se jedná o unbounded (both min and max values are not specified) range.
            if (x.IsUnbounded())
                return y;
            if (y.IsUnbounded())
                return x;

            var xFrom = x.From;
            var xTo   = x.To;
            var yFrom = y.From;
            var yTo   = y.To;

            T? from;
            // The later start wins. If one start is missing, the given one is used.
            if (xFrom.HasValue && yFrom.HasValue)
                from = comparer.Compare(xFrom.Value, yFrom.Value) >= 0 ? xFrom : yFrom;
            else
                from = xFrom ?? yFrom;

            T? to;
            // The earlier end wins. For [1, 5] and [3, 8] this gives [3, 5]. For [-∞, 1] and [3,
            // +∞] it gives from 3 to 1, which is empty.
            if (xTo.HasValue && yTo.HasValue)
                to = comparer.Compare(xTo.Value, yTo.Value) <= 0 ? xTo : yTo;
            else
                to = xTo ?? yTo;

            bool isEmpty;
            if (from.HasValue && to.HasValue)
                isEmpty = comparer.Compare(from.Value, to.Value) > 0;
            else
                isEmpty = false;

            // Null signals no overlap. Touching ranges such as [1, 3] and [3, 5] still overlap in
            // 3.
            if (isEmpty)
                return null;

            // Built with the three-argument constructor, so the result uses comparer and is a
            // plain Range<T>.
            return new Range<T>(from, to, comparer);
        }
        public static bool HasIntersection(Range<T> x, Range<T> y)
        {
            return Range<T>.HasIntersection(x, y, new DefaultComparer<T>());
        }
        public static bool HasIntersection(Range<T> x, Range<T> y, IComparer<T> comparer)
        {
            var intersection = Range<T>.Intersection(x, y, comparer);
            return intersection != null;
        }
        #endregion

        #region Equality
        public override string ToString()
        {
            // A missing bound prints as empty, for example "3 - " for a range without To.
            return $"{this.From} - {this.To}";
        }
        public override int GetHashCode()
        {
            return new HashCodeBuilder().AddObjects(From, To).Build();
        }
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Range<T>);
        }
        public bool Equals(Range<T> other)
        {
            return Range<T>.Equals(this, other);
        }
        public static bool Equals(Range<T> x, Range<T> y)
        {
            if (object.ReferenceEquals(x, y))
                return true;

            if ((x == null) || (y == null))
                return false;

            return Range<T>.Equals(x.From, y.From) && Range<T>.Equals(x.To, y.To);
        }
        /// <summary>
        /// Two missing bounds are equal. Present bounds compare through T.CompareTo, not the
        /// range's comparer.
        /// </summary>
        private static bool Equals(T? x, T? y)
        {
            if (!x.HasValue && !y.HasValue)
                return true;

            if (x.HasValue != y.HasValue)
                return false;

            return x.Value.CompareTo(y.Value) == 0;
        }
        #endregion
    }
}
