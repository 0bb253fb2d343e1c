using System;
using CyroRex.Data;
using CyroRex.Portos.Core.Builders;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents a range of numbers represented with <see cref="DailySalesReportNumber"/> type.
	/// </summary>
	public sealed class DailySalesReportNumberRange : Range<DailySalesReportNumber>, IEquatable<DailySalesReportNumberRange>, IDeepCloneable<DailySalesReportNumberRange>
	{
		/// <summary>
		/// Creates a new <see cref="DailySalesReportNumberRange"/> with <see cref="Range{T}.From"/> and <see cref="Range{T}.To"/> values set to null.
		/// </summary>
		public DailySalesReportNumberRange()
		{
		}

		/// <summary>
		/// Creates a new <see cref="DailySalesReportNumberRange"/> object filled with the specified <paramref name="value"/>
		/// that represents the <see cref="Range{T}.From"/> and the <see cref="Range{T}.To"/> properties.
		/// </summary>
		/// <param name="value"></param>
		public DailySalesReportNumberRange(DailySalesReportNumber? value) : base(value, value)
		{
		}

		/// <summary>
		/// Creates a <see cref="DailySalesReportNumberRange"/> with specified <paramref name="from"/> and <paramref name="to"/> values representing
		/// the <see cref="Range{T}.From"/> and <see cref="Range{T}.To"/> properties values.
		/// </summary>
		public DailySalesReportNumberRange(DailySalesReportNumber? from, DailySalesReportNumber? to) : base(from, to)
		{
		}

		/// <summary>
		/// Creates a non-null <see cref="DailySalesReportNumberRange"/> combined with the specified sales report <paramref name="number"/>
		/// for the <see cref="Range{T}.From"/> and <see cref="Range{T}.To"/> values.
		/// </summary>
		public static DailySalesReportNumberRange Create(DailySalesReportNumber number)
		{
			// Both bounds are set to the same number, so the range holds exactly one report
			// number.
			return new DailySalesReportNumberRange(number, number);
		}


		public DailySalesReportNumberRange Union(DailySalesReportNumberRange other) => Union(this, other);

		public static DailySalesReportNumberRange Union(DailySalesReportNumberRange left, DailySalesReportNumberRange right)
		{
			// The factory lets the base class build the result as this derived type rather than as
			// a plain Range.
			return Union<DailySalesReportNumberRange, DailySalesReportNumber>(left, right, (from, to) => new DailySalesReportNumberRange(from, to));
		}

		public DailySalesReportNumberRange Intersection(DailySalesReportNumberRange other) => Intersection(this, other);

		public static DailySalesReportNumberRange Intersection(DailySalesReportNumberRange left, DailySalesReportNumberRange right)
		{
			return Intersection<DailySalesReportNumberRange, DailySalesReportNumber>(left, right, (from, to) => new DailySalesReportNumberRange(from, to));
		}

		public bool HasIntersection(DailySalesReportNumberRange other) => HasIntersection(this, other);

		public static bool HasIntersection(DailySalesReportNumberRange left, DailySalesReportNumberRange right)
		{
			return HasIntersection<DailySalesReportNumberRange, DailySalesReportNumber>(left, right);
		}


		/// <summary>
		/// Equality is based on From and To only, so the hash combines the same two values.
		/// </summary>
		public override int GetHashCode() => new HashCodeBuilder().Add(From, To).Build();

		public override bool Equals(object obj) => obj is DailySalesReportNumberRange other && Equals(other);

		public bool Equals(DailySalesReportNumberRange other) => Equals(this, other);

		public
			static bool Equals(DailySalesReportNumberRange x,
				DailySalesReportNumberRange y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			// The lifted == on nullable numbers treats two null bounds as equal, and a null bound
			// as unequal to any number.
			return
				x.From == y.From
					&&
				x.To == y.To
			;
		}

		public DailySalesReportNumberRange DeepClone()
		{
			// The bounds are value types, so the copy shares no state with this instance.
			return new DailySalesReportNumberRange(From, To);
		}

		object IDeepCloneable.DeepClone() => DeepClone();

		public static bool operator ==(DailySalesReportNumberRange x, DailySalesReportNumberRange y) => Equals(x, y);
		public static bool operator !=(DailySalesReportNumberRange x, DailySalesReportNumberRange y) => !Equals(x, y);
	}
}
