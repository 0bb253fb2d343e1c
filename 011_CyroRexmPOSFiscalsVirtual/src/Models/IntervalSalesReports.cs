/*
 * Splits closed daily sales reports into IntervalSalesReport groups, one for each distinct
 * currency-and-VAT-rates setup met while walking the reports by number. It also tracks the overall
 * number range and date range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class IntervalSalesReports : IEnumerable<IntervalSalesReport>
	{
		private readonly SalesReportInterval interval;
		private readonly IList<IntervalSalesReport> items;

		/// <summary>
		/// The chained constructor builds the groups first, and the requested interval is then
		/// merged in, so Interval spans both that interval and the actual reports.
		/// </summary>
		public IntervalSalesReports(NumericInterval interval, IEnumerable<DailySalesReport> dsrs)
				: this(dsrs)
		{
			this.interval.Extend(interval);
		}

		public IntervalSalesReports(DateTimeInterval interval, IEnumerable<DailySalesReport> dsrs)
			: this(dsrs)
		{
			this.interval.Extend(interval);
		}

		public IntervalSalesReports(IEnumerable<DailySalesReport> dsrs)
		{
			if (dsrs == null)
			{
				throw new ArgumentNullException(nameof(dsrs));
			}

			// An empty sequence throws, so every instance holds at least one group.
			if (dsrs.Count() == 0)
			{
				throw new ArgumentException(
					"Interval sales reports requires at least one daily sales report.", 
					nameof(dsrs));
			}

			interval = new SalesReportInterval();
			items = new List<IntervalSalesReport>();

			// the order is important to apply merge logic and keep
			// the list grouped by vat rates configuration
			foreach (var dsr in dsrs.OrderBy(i => i.Number))
			{
				Add(dsr);
			}
		}

		public int Count => items.Count;
		public SalesReportInterval Interval => interval;

		private void Add(DailySalesReport dsr)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			if (!dsr.IsClosed)
			{
				throw new ArgumentException("Closed daily sales report expected.", nameof(dsr));
			}

			interval.Extend(dsr);

			// Any stops at the first group whose TryMerge succeeds, so a report is added to at
			// most one group.
			var merged = items.Any(i => i.TryMerge(dsr));
			if (merged == false)
			{
				// if not mergeable, create a new slot
				var intervalSalesReport = new IntervalSalesReport(dsr);
				items.Add(intervalSalesReport);
			}
		}

		public IEnumerator<IntervalSalesReport> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
