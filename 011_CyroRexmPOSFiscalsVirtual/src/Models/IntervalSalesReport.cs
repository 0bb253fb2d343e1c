/*
 * Aggregates closed daily sales reports that share one currency label and one set of VAT rates
 * into a single report over a range. Merge is the only way in: it widens the number and close-date
 * Interval, appends the report to the list and adds its VAT summary into the running one. The
 * other totals are not stored but are summed again from the list each time a property is read.
 */
using CyroRex.Math.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class IntervalSalesReport : SalesReportBase, IEnumerable<DailySalesReport>
	{
		private readonly VatCategoriesSummary vatSummary;
		private readonly SalesReportInterval interval;
		private readonly IList<DailySalesReport> items;

		/// <summary>
		/// The first report fixes the currency and rates passed to the base, so the Merge below
		/// always passes IsMergeable.
		/// </summary>
		public IntervalSalesReport(DailySalesReport dsr)
		   : base(dsr?.CurrencyLabel, dsr?.VatRates)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			if (!dsr.IsClosed)
			{
				throw new ArgumentException("Closed daily sales report expected.", nameof(dsr));
			}

			vatSummary = new VatCategoriesSummary(dsr.VatRates, dsr.CurrencyLabel);
			interval = new SalesReportInterval();
			items = new List<DailySalesReport>();

			Merge(dsr);
		}

		public SalesReportInterval Interval => interval;
		public IEnumerable<DailySalesReport> DailySalesReports => items;

		public override VatCategoriesSummary VatSummary
		{
			get { return vatSummary; }
		}

		public override Math.Money CashTransfersBalance
		{
			get { return items.SumOrDefault(i => i.CashTransfersBalance, currencyLabel); }
		}

		public override uint CashTransfersCount
		{
			get { return (uint)items.Sum(i => i.CashTransfersCount); }
		}

		public override uint TicketsCount
		{
			get { return (uint)items.Sum(i => i.TicketsCount); }
		}

		public override Math.Money DiscountAmount
		{
			get { return items.SumOrDefault(i => i.DiscountAmount, currencyLabel); }
		}

		public override uint DiscountCount
		{
			get { return (uint)items.Sum(i => i.DiscountCount); }
		}

		public override Math.Money NegativeAmount
		{
			get { return items.SumOrDefault(i => i.NegativeAmount, currencyLabel); }
		}

		public override uint NegativeCount
		{
			get { return (uint)items.Sum(i => i.NegativeCount); }
		}

		public override Math.Money ReturnAmount
		{
			get { return items.SumOrDefault(i => i.ReturnAmount, currencyLabel); }
		}

		public override uint ReturnCount
		{
			get { return (uint)items.Sum(i => i.ReturnCount); }
		}

		public override Math.Money RoundingUp
		{
			get { return items.SumOrDefault(i => i.RoundingUp, currencyLabel); }
		}

		public override Math.Money RoundingDown
		{
			get { return items.SumOrDefault(i => i.RoundingDown, currencyLabel); }
		}

		internal bool IsMergeable(DailySalesReport dsr)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			// Both tests compare by value: ordinal string comparison of the labels and
			// element-by-element comparison of the five rates.
			return currencyLabel == dsr.CurrencyLabel
				&& vatRates.Equals(dsr.VatRates);
		}

		internal bool TryMerge(DailySalesReport dsr)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			// When the report does not match, this returns false without changing anything, and
			// IntervalSalesReports uses that result to decide whether to open a new group.
			var mergeable = IsMergeable(dsr);

			if (mergeable == true)
			{
				Merge(dsr);
			}

			return mergeable;
		}

		internal void Merge(DailySalesReport dsr)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			if (!IsMergeable(dsr))
			{
				throw new InvalidOperationException(
					"Provided DSR value is not mergeable with this interval sales report.");
			}

			// Interval.Extend runs first and throws for a report without a close date, so a failed
			// merge leaves the list and the VAT summary untouched.
			interval.Extend(dsr);
			items.Add(dsr);
			// VatCategoriesSummary.Add checks rates and currency again; IsMergeable above already
			// guarantees that both match.
			vatSummary.Add(dsr.VatSummary);
		}

		public IEnumerator<DailySalesReport> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
