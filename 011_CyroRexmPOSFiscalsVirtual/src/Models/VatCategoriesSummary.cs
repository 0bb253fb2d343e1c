/*
 * Holds one VatCategorySummary per VAT category, created from the given rates in category order
 * starting at 1, and exposes totals of VAT, base and amount across them. GetVatCategorySummary
 * looks categories up by number, and Add merges another summary into this one category by category
 * when rates and currency match.
 */
using CyroRex.Math.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class VatCategoriesSummary : IEnumerable<VatCategorySummary>
	{
		private readonly VatCategorySummary[] items;

		public VatCategoriesSummary(VatRates rates, string currencyLabel)
		{
			if (rates == null)
			{
				throw new ArgumentNullException(nameof(rates));
			}

			var size = rates.Length;
			var items = new List<VatCategorySummary>(5);
			// Category numbers are 1-based, so with five rates the slots are categories 1 to 5 at
			// array indexes 0 to 4.
			for (byte i = 1; i <= size; i++)
			{
				var rate = rates.GetRate(i);
				var item = new VatCategorySummary(i, rate, currencyLabel);
				items.Add(item);
			}

			this.items = items.ToArray();
			this.Rates = rates;
			this.CurrencyLabel = currencyLabel;
		}

		public string CurrencyLabel { get; }
		public VatRates Rates { get; }
		public Math.Money TotalVat => items.SumOrDefault(i => i.Vat, CurrencyLabel);
		public Math.Money TotalBase => items.SumOrDefault(i => i.Base, CurrencyLabel);
		public Math.Money TotalAmount => items.SumOrDefault(i => i.Amount, CurrencyLabel);

		public VatCategorySummary GetVatCategorySummary(byte vatCategory)
		{
			ByteExtensions.ThrowIfIsNotValidVatCategory(vatCategory);

			// Category 3 maps to index 2; a category beyond the number of slots throws
			// ArgumentOutOfRangeException.
			var arrayIndex = vatCategory - 1;
			if (arrayIndex >= items.Length)
			{
				var exceptionMessage = String.Format(
					"Cannot access summary for vat category {0}.", vatCategory);

				throw new ArgumentOutOfRangeException(nameof(vatCategory), exceptionMessage);
			}

			return items[arrayIndex];
		}

		public void Add(VatCategoriesSummary other)
		{
			if (other == null)
			{
				throw new ArgumentNullException(nameof(other));
			}

			if (Rates.Equals(other.Rates) == false)
			{
				throw new InvalidOperationException(
					"Cannot perform VAT summary addition operation on different VAT rates.");
			}

			if (CurrencyLabel != other.CurrencyLabel)
			{
				throw new InvalidOperationException(
					"Cannot perform VAT summary addition operation on different currencies.");
			}

			foreach (var item in items)
			{
				var vatCategory = item.Category;
				var valueToAdd = other.GetVatCategorySummary(vatCategory);

				// Only Amount is added, and Vat and Base follow from it; for example, amounts of
				// 10 and 5 give 15.
				item.Amount += valueToAdd.Amount;
			}
		}

		public IEnumerator<VatCategorySummary> GetEnumerator()
		{
			return items.AsEnumerable().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
