/*
 * Represents a DateTimeOffset range with optional ends, built on Range with
 * DateTimeOffsetComparer, plus factories for a single instant, a calendar month and a year.
 * Equality, hashing and the == and != operators look only at From and To, and DeepClone rebuilds a
 * range from those two values. IsWithinSingleMonth lets internal callers test whether a bounded
 * range stays inside one UTC month.
 */
using System;
using Adapters;
using WellaLio.Core.Helpers;

namespace WellaLio.Core.Data.Queries
{
    public sealed class DateTimeOffsetRange : Range<DateTimeOffset>, IEquatable<DateTimeOffsetRange>, IDeepCloneable<DateTimeOffsetRange>
    {
        #region Constructors

        public DateTimeOffsetRange()
            : this(null, null)
        {
        }

        /// <summary>
        /// The base call runs before this body, so range?.From and range?.To keep a null argument
        /// from failing there; the body then reports it as ArgumentNullException.
        /// </summary>
        public DateTimeOffsetRange(DateTimeOffsetRange range)
            : this(range?.From, range?.To)
        {
            if (range == null)
                throw new ArgumentNullException(nameof(range));
        }

        public DateTimeOffsetRange(DateTimeOffset value)
            : this(value, value)
        {
        }

        public DateTimeOffsetRange(DateTimeOffset? from, DateTimeOffset? to)
            : base(from, to, DateTimeOffsetComparer.GetInstance())
        {
        }
        #endregion
        #region Public methods

        /// <summary>
        /// A single value becomes a degenerate range whose From and To are equal.
        /// </summary>
        public static DateTimeOffsetRange CreateDegenerate(DateTimeOffset value)
        {
            return new DateTimeOffsetRange(value, value);
        }

        public static DateTimeOffsetRange CreateMonthRange(Year year, Month month)
        {
            // DateTimeHelper returns DateTime values that convert implicitly to DateTimeOffset, so
            // the offset of each end follows that DateTime's Kind.
            DateTime from = DateTimeHelper.GetStartOfMonth((int)year, (int)month);
            DateTime to = DateTimeHelper.GetEndOfMonth((int)year, (int)month);
            return new DateTimeOffsetRange(from, to);
        }

        public static DateTimeOffsetRange CreateYearRange(Year year)
        {
            DateTime from = DateTimeHelper.GetStartOfYear((int)year);
            DateTime to = DateTimeHelper.GetEndOfYear((int)year);
            return new DateTimeOffsetRange(from, to);
        }

        #endregion
        #region Internal methods

        internal bool IsWithinSingleMonth()
        {
            if (IsBounded())
            {
                // Both ends are compared in UTC: a From just after midnight on the first of a
                // month at offset +01:00 falls in the previous month in UTC, so a To later in that
                // first month makes this return false; an unbounded range also returns false.
                var from = From.Value.UtcDateTime;
                var to = To.Value.UtcDateTime;

                return from.Year == to.Year && from.Month == to.Month;
            }

            return false;
        }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(Array.Empty<object>())
                .MixAll(new object[] { From, To })
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as DateTimeOffsetRange);
        }

        public bool Equals(DateTimeOffsetRange other)
        {
            return Equals(this, other);
        }

        public static bool Equals(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            // ReferenceEquals is needed here because == is overloaded to call this method, so
            // using == would recurse.
            if (ReferenceEquals(x, y))
                return true;

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;

            return x.From == y.From && x.To == y.To;
        }

        public DateTimeOffsetRange DeepClone()
        {
            return new DateTimeOffsetRange(From, To);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
        #endregion


        #region Public static operators

        public static bool operator ==(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            return !Equals(x, y);
        }

        #endregion

    }
}
