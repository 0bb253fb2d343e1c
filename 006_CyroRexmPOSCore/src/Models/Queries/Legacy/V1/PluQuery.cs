/*
 * Selects PLUs by activity, code, stock name and five type flags. Filter checks a single Plu in
 * memory, and the explicit cast builds a PluQueryFilter from the same criteria. Equals and
 * GetHashCode cover all eight settings, so equal queries always produce the same hash.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
	[Obsolete("Use Queries.PluQuery instead.")]
	public sealed class PluQuery : ObjectQuery<Plu>
	{
		public static PluQuery Empty => new PluQuery();

		public bool? ActiveOnly { get; set; }

		public int? Code { get; set; }

		public string StockName { get; set; }

		public bool? RecipesOnly { get; set; }

		public bool? StockItemsOnly { get; set; }

		public bool? DiscountsOnly { get; set; }

		public bool? ServicesOnly { get; set; }

		public bool? CreditsOnly { get; set; }

		/// <summary>
		/// Each property folds into the running hash in this fixed order. Reordering these lines
		/// changes every hash value, but not which queries compare equal.
		/// </summary>
		public override int GetHashCode()
			// ReSharper disable NonReadonlyMemberInGetHashCode
		{
			unchecked
			{
				const int Prime = 16777619;

				var hash = (int) 2166136261; // Offset Basis

				hash = (hash * Prime ^ Code?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ StockName?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ RecipesOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ StockItemsOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ DiscountsOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ ServicesOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ CreditsOnly?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ ActiveOnly?.GetHashCode()) ?? 0;

				return hash;
			}
		}
		// ReSharper restore NonReadonlyMemberInGetHashCode

		public override bool Equals(ObjectQuery<Plu> other)
			=> Equals(other as PluQuery);

		/// <summary>
		/// StockName is compared with string ==, an ordinal match. A null name and an empty name
		/// therefore make two queries unequal, although Filter treats both as no condition.
		/// </summary>
		public bool Equals(PluQuery other)
			=> (this == other)
			   || (other != null && other.Code == Code && StockName == other.StockName
			                           && other.RecipesOnly == RecipesOnly
			                           && other.StockItemsOnly == StockItemsOnly
			                           && other.DiscountsOnly == DiscountsOnly
			                           && other.ServicesOnly == ServicesOnly
			                           && other.CreditsOnly == CreditsOnly
			                           && other.ActiveOnly == ActiveOnly);

		/// <summary>
		/// Checks stop narrowing once result is false. For ActiveOnly and the type flags, only true
		/// adds a condition: false and null both leave that criterion open.
		/// </summary>
		public override bool Filter(Plu p) {
			var result = p != null;
			if (result) {
				if (ActiveOnly.HasValue) {
					if (ActiveOnly.Value) {
						result &= p.IsActive;
					}
				}
			}
			if (result && Code is int code) {
				result &= p.Code == code;
			}
			// A null or empty StockName means any name. Otherwise the PLU's name must match
			// exactly, case included.
			if (result && StockName.IsNotNullNorEmpty()) {
				result &= p.StockName == StockName;
			}
			// Each type flag demands one specific PluType. Two true flags, for example RecipesOnly
			// and DiscountsOnly, therefore reject every PLU.
			if (result) {
				if (RecipesOnly.HasValue) {
					if (RecipesOnly.Value) {
						result &= p.Type == PluType.Recipe;
					}
				}
			}
			if (result) {
				if (StockItemsOnly.HasValue) {
					if (StockItemsOnly.Value) {
						result &= p.Type == PluType.StockItem;
					}
				}
			}
			if (result) {
				if (DiscountsOnly.HasValue) {
					if (DiscountsOnly.Value) {
						result &= p.Type == PluType.Discount;
					}
				}
			}
			if (result) {
				if (ServicesOnly.HasValue) {
					if (ServicesOnly.Value) {
						result &= p.Type == PluType.Service;
					}
				}
			}
			if (result) {
				if (CreditsOnly.HasValue) {
					if (CreditsOnly.Value) {
						result &= p.Type == PluType.Credit;
					}
				}
			}
			return result;
		}
		
		public static explicit operator PluQueryFilter(PluQuery query) {
			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}

			var result = new PluQueryFilter();
			// A condition is emitted only where Filter would also narrow, so a default query
			// produces a filter with no conditions set by this method.
			if (query.ActiveOnly == true) {
				result.IsActive.Equal(true);
			}
			if (query.Code != null) {
				result.Code.Equal(query.Code.Value);
			}
			if (query.StockName.IsNotNullNorEmpty()) {
				result.StockName.Equal(query.StockName);
			}
			if (query.RecipesOnly == true) {
				result.Type.Equal(PluType.Recipe);
			}
			if (query.StockItemsOnly == true) {
				result.Type.Equal(PluType.StockItem);
			}
			if (query.DiscountsOnly == true) {
				result.Type.Equal(PluType.Discount);
			}
			if (query.ServicesOnly == true) {
				result.Type.Equal(PluType.Service);
			}
			if (query.CreditsOnly == true) {
				result.Type.Equal(PluType.Credit);
			}

			return result;
		}
	}
}
