/*
 * Specializes the generic inclusive range for DateTimeOffset bounds. Every constructor funnels
 * into the base constructor with DateTimeOffsetComparer.Instance, so that comparer drives the
 * base's From-not-after-To check, Contains and the intersection logic. Factory methods build
 * single-instant, calendar-month and calendar-year ranges, and the class adds its own value
 * equality and cloning on top of the base.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Builders;
using CyroRex.mPOS.Core.Comparers;
using System;

namespace CyroRex.mPOS.Core.Models.Primitives
{
    public sealed class DateTimeOffsetRange : Range<DateTimeOffset>, IEquatable<DateTimeOffsetRange>, IDeepCloneable<DateTimeOffsetRange>
    {
        #region Constructors
        public DateTimeOffsetRange()
            : this(null, null)
        {
        }
        /// <summary>
        /// Thanks to range?.From and range?.To, the chained constructor runs even when range is
        /// null and builds an unbounded range. The null check then throws, so no caller ever
        /// receives that instance.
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
            : base(from, to, DateTimeOffsetComparer.Instance)
        {
        }
        #endregion

        public static DateTimeOffsetRange CreateDegenerate(DateTimeOffset value)
        {
            return new DateTimeOffsetRange(value, value);
        }
        /// <summary>
        /// The start is midnight on day 1 with DateTimeKind.Unspecified. The DateTimeOffset
        /// conversion treats such a value as local time, so both bounds carry the local offset in
        /// effect on their dates. The end comes from the EndOfMonth extension.
        /// </summary>
        public static DateTimeOffsetRange CreateMonthRange(Year year, Month month)
        {
            DateTime start = new DateTime(year, month, day: 1);
            DateTime end = start.EndOfMonth();
            return new DateTimeOffsetRange((DateTimeOffset)start, (DateTimeOffset)end);
        }
        public static DateTimeOffsetRange CreateYearRange(Year year)
        {
            DateTime start = new DateTime(year, month: 1, day: 1);
            DateTime end = start.EndOfYear();
            return new DateTimeOffsetRange((DateTimeOffset)start, (DateTimeOffset)end);
        }

        public override int GetHashCode()
        {
            return new HashCodeBuilder().AddObjects(From, To).Build();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as DateTimeOffsetRange);
        }

        public bool Equals(DateTimeOffsetRange other)
        {
            return DateTimeOffsetRange.Equals(this, other);
        }

        /// <summary>
        /// Bounds are compared with the DateTimeOffset == operator, which compares UTC instants, so
        /// 10:00+02:00 equals 08:00+00:00. Equals(object) casts with as, so a plain
        /// Range&lt;DateTimeOffset&gt; with the same bounds is never equal to this type.
        /// </summary>
        public static bool Equals(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            if (object.ReferenceEquals(x, y))
                return true;

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return false;

            if (x.From == y.From && x.To == y.To)
                return true;

            return false;
        }

        public DateTimeOffsetRange DeepClone()
        {
            return new DateTimeOffsetRange(this.From, this.To);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        public static bool operator ==(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            return DateTimeOffsetRange.Equals(x, y);
        }

        public static bool operator !=(DateTimeOffsetRange x, DateTimeOffsetRange y)
        {
            return !DateTimeOffsetRange.Equals(x, y);
        }
    }
}
