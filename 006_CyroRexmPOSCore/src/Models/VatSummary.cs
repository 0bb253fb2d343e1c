/*
 * Read-only set of per-rate VAT summary items in one currency. The totals of amount, VAT base and
 * VAT amount are computed once in the constructor. Add merges two summaries by grouping items of
 * equal rate and summing their amounts into new items, and Subtract negates the other summary's
 * amounts and then adds. The + and - operators call these after null checks, and both paths
 * require matching currency labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Math;
using CyroRex.Math.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class VatSummary : IReadOnlyCollection<VatSummaryItem>
	{
		private readonly IReadOnlyCollection<VatSummaryItem> items;
		private readonly string currencyLabel;

		public VatSummary(IList<VatSummaryItem> items, string currencyLabel)
		{
			if (items is null)
			{
				throw new ArgumentNullException(nameof(items));
			}

			if (string.IsNullOrWhiteSpace(currencyLabel))
			{
				throw new ArgumentException("Invalid currency label", nameof(currencyLabel));
			}

			// ReadOnlyCollection wraps the given list without copying it, and the totals below are
			// computed once and never refreshed.
			this.items = new ReadOnlyCollection<VatSummaryItem>(items);
			this.currencyLabel = currencyLabel;

			this.TotalAmount = this.items.SumOrDefault(i => i.Amount, currencyLabel);
			this.TotalVatBase = this.items.SumOrDefault(i => i.VatBase, currencyLabel);
			this.TotalVatAmount = this.items.SumOrDefault(i => i.VatAmount, currencyLabel);
		}

		public Money TotalAmount { get; }

		public Money TotalVatBase { get; }

		public Money TotalVatAmount { get; }

		public Money GetAmountByRate(VatRate rate)
		{
			// When no item has the rate, this returns new Money built from the currency label
			// alone instead of null.
			return GetItemByRate(rate)?.Amount ?? new Money(this.currencyLabel);
		}

		public VatSummaryItem GetItemByRate(VatRate rate)
		{
			// If several items share a rate, the first match wins.
			return this.items.FirstOrDefault(i => i.Rate == rate);
		}

		#region IReadOnlyCollection

		public int Count => this.items.Count;

		#endregion

		#region Addition & Subtraction

		public VatSummary Add(VatSummary other)
		{
			if (other is null)
			{
				throw new ArgumentNullException(nameof(other));
			}

			if (this.currencyLabel != other.currencyLabel)
			{
				throw new InvalidOperationException("Cannot add VAT summaries with different currency labels ('"
					+ this.currencyLabel + "' and '" + other.currencyLabel + "').");
			}

			var currencyLabel = this.currencyLabel;
			// For example, rate 20 items of 100 and 50 plus a rate 10 item of 30 become rate 20:
			// 150 and rate 10: 30; rates present on only one side are kept.
			return new VatSummary(this.items
				.Concat(other.items)
				.GroupBy(i => i.Rate)
				.Select(group => new VatSummaryItem(
					group.SumOrDefault(i => i.Amount, currencyLabel),
					group.Key))
				.ToList(),
				currencyLabel);
		}

		public VatSummary Subtract(VatSummary other)
		{
			if (other is null)
			{
				throw new ArgumentNullException(nameof(other));
			}

			// Amounts are multiplied by -1 and Add performs the currency check, so rate 20 of 100
			// minus rate 20 of 40 gives rate 20 of 60. Equal amounts leave a rate item of zero
			// rather than removing it.
			var negative = new VatSummary(other.items
				.Select(i => new VatSummaryItem(i.Amount * -1m, i.Rate))
				.ToList(),
				other.currencyLabel);

			return Add(negative);
		}

		public static VatSummary operator +(VatSummary a, VatSummary b)
		{
			if (a is null)
			{
				throw new ArgumentNullException(nameof(a));
			}

			if (b is null)
			{
				throw new ArgumentNullException(nameof(b));
			}

			return a.Add(b);
		}

		public static VatSummary operator -(VatSummary a, VatSummary b)
		{
			if (a is null)
			{
				throw new ArgumentNullException(nameof(a));
			}

			if (b is null)
			{
				throw new ArgumentNullException(nameof(b));
			}

			return a.Subtract(b);
		}

		#endregion

		#region IEnumerable<VatSummaryItem>

		public IEnumerator<VatSummaryItem> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		#endregion
	}
}
