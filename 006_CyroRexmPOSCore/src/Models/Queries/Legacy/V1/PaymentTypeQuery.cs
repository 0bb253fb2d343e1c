/*
 * Selects payment types by active state and category. It offers an in-memory Filter, an explicit
 * cast to PaymentTypeQueryFilter, and value equality and hashing over those two criteria.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
	[Obsolete("Use Queries.PaymentTypeQuery instead.")]
	public sealed class PaymentTypeQuery : ObjectQuery<PaymentType>
	{
		public static PaymentTypeQuery Empty => new PaymentTypeQuery();

		public bool? ActiveOnly { get; set; }

		public PaymentTypeCategory? Category { get; set; }

		public override int GetHashCode()
			// ReSharper disable NonReadonlyMemberInGetHashCode
		{
			unchecked
			{
				const int Prime = 16777619;

				var hash = (int) 2166136261; // Offset Basis

				hash = (hash * Prime ^ ActiveOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ Category?.GetHashCode()) ?? 0;

				return hash;
			}
		}
		// ReSharper restore NonReadonlyMemberInGetHashCode

		public override bool Equals(ObjectQuery<PaymentType> other)
			=> Equals(other as PaymentTypeQuery);

		public bool Equals(PaymentTypeQuery other)
			=> (this == other) || (other != null && other.ActiveOnly == ActiveOnly && other.Category == Category);

		/// <summary>
		/// A non-null ActiveOnly must match exactly, so false keeps only inactive payment types,
		/// while null leaves activity unchecked. Category works the same way: null means any
		/// category.
		/// </summary>
		public override bool Filter(PaymentType pt) {
			var result = pt != null;
			if (result && ActiveOnly is bool activeOnly) {
				result &= pt.IsActive == activeOnly;
			}
			if (result && Category is PaymentTypeCategory category) {
				result &= pt.Category == category;
			}
			return result;
		}
		
		public static explicit operator PaymentTypeQueryFilter(PaymentTypeQuery query) {
			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}

			var result = new PaymentTypeQueryFilter();
			// Only true becomes a store condition. A false ActiveOnly adds nothing here, so the
			// resulting filter accepts both active and inactive types.
			if (query.ActiveOnly == true) {
				result.IsActive.Equal(true);
			}
			if (query.Category != null) {
				result.Category.Equal(query.Category.Value);
			}

			return result;
		}
	}
}
