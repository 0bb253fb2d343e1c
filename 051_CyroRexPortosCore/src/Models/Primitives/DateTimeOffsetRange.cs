using System;
using System.Collections.Generic;
using CyroRex.Common;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Comparers;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents a filter of the <see cref="DateTimeOffset"/> with an ability to filter the range
	/// with only the <see cref="Range{T}.From"/> value and the <see cref="Range{T}.To"/> month,
	/// for example.
	/// </summary>
	public sealed class DateTimeOffsetRange : Range<DateTimeOffset>, IEquatable<DateTimeOffsetRange>, IDeepCloneable<DateTimeOffsetRange>
	{
		public DateTimeOffsetRange() : this(null, null)
		{
		}

		/// <exception cref="ArgumentNullException"></exception>
		public DateTimeOffsetRange(DateTimeOffsetRange range) : this(range?.From, range?.To)
		{
			// The chained constructor runs first and gets nulls from the null-conditional reads
			// instead of throwing NullReferenceException. This check then reports the null
			// argument.
			if (range is null)
			{
				throw new ArgumentNullException(nameof(range));
			}
		}

		public DateTimeOffsetRange(DateTimeOffset value) : this(value, value)
		{
		}

		/// <summary>
		/// Every public construction path passes the same comparer, and Union and Intersection pass
		/// it to the results they build.
		/// </summary>
		public DateTimeOffsetRange(DateTimeOffset? from, DateTimeOffset? to) : this(from, to, DateTimeOffsetComparer.Instance)
		{
		}


		private DateTimeOffsetRange
			(
			DateTimeOffset? from,
			DateTimeOffset? to,
			IComparer<DateTimeOffset> comparer
			)
			: base(from, to, comparer)
		{
		}

		/// <summary>
		/// Creates a degenerated <see cref="DateTimeOffsetRange"/> that represents an instance in time.
		/// The range means that value exists in this specified time only.
		/// </summary>
		/// <param name="value">The value representing the <see cref="Range{T}.From"/> and <see cref="Range{T}.To"/> values.</param>
		/// <returns></returns>
		public static
			DateTimeOffsetRange CreateDegenerate(DateTimeOffset value) => new DateTimeOffsetRange(value, value);

		/// <summary>
		/// Creates a new <see cref="DateTimeOffsetRange"/> filter with month value set.
		/// </summary>
		public static
			DateTimeOffsetRange CreateMonthRange(Year year, Month month)
		{
			// The DateTime has Unspecified kind, so the conversion to DateTimeOffset applies the
			// local offset. The upper bound comes from EndOfMonth.
			var from = new DateTime(year, month, 1);
			var to = from.EndOfMonth();
			return new DateTimeOffsetRange(from, to);
		}

		/// <summary>
		/// Creates a new <see cref="DateTimeOffsetRange" /> filter with year value set.
		/// </summary>
		public static DateTimeOffsetRange CreateYearRange(Year year)
		{
			// As with the month range, both bounds take the local offset.
			var from = new DateTime(year, 1, 1);
			var to = from.EndOfYear();
			return new DateTimeOffsetRange(from, to);
		}

		public DateTimeOffsetRange Union(DateTimeOffsetRange other) => Union(this, other);

		public static DateTimeOffsetRange Union(DateTimeOffsetRange left, DateTimeOffsetRange right)
		{
			// The comparer goes through the factory so that the combined range compares bounds the
			// same way as its inputs.
			return Union(left, right,
				DateTimeOffsetComparer.Instance, (from, to, c) => new DateTimeOffsetRange(from, to, c));
		}

		public DateTimeOffsetRange Intersection(DateTimeOffsetRange other) => Intersection(this, other);

		public static DateTimeOffsetRange Intersection(DateTimeOffsetRange left, DateTimeOffsetRange right)
		{
			return Intersection(left, right,
				DateTimeOffsetComparer.Instance, (from, to, c) => new DateTimeOffsetRange(from, to, c));
		}

		public bool HasIntersection(DateTimeOffsetRange other) => HasIntersection(this, other, DateTimeOffsetComparer.Instance);

		public static bool HasIntersection(DateTimeOffsetRange left, DateTimeOffsetRange right)
		{
			return HasIntersection(left, right, DateTimeOffsetComparer.Instance);
		}


		/// <summary>
		/// DateTimeOffset hashes by UTC instant, which is consistent with the == used in Equals.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(From, To);

		public override bool Equals(object obj) => obj is DateTimeOffsetRange other && Equals(other);

		public bool Equals(DateTimeOffsetRange other) => Equals(this, other);

		public static bool Equals(DateTimeOffsetRange x, DateTimeOffsetRange y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			// DateTimeOffset == compares UTC instants. Two ranges with the same instants but
			// different offsets are equal.
			return
				x.From == y.From
					&&
				x.To == y.To
			;
		}

		public DateTimeOffsetRange DeepClone()
		{
			return new DateTimeOffsetRange(From, To);
		} 

		object IDeepCloneable.DeepClone() => DeepClone();

		public static bool operator ==(DateTimeOffsetRange x, DateTimeOffsetRange y) => Equals(x, y);
		public static bool operator !=(DateTimeOffsetRange x, DateTimeOffsetRange y) => !Equals(x, y);
	}
}
