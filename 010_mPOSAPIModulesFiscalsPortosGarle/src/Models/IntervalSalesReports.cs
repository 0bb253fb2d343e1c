/*
 * Splits a set of closed daily sales reports into groups that can be summed together and tracks
 * the overall range they cover. Reports are processed in ascending number order, and each joins
 * the first existing group that accepts it or starts a new one. Two constructors also widen the
 * range by an explicit numeric or date-time interval.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    internal class IntervalSalesReports : IEnumerable<IntervalSalesReport>
    {
        private readonly IList<IntervalSalesReport> items;

        public IntervalSalesReports(NumericInterval interval, IEnumerable<DailySalesReport> dsrs)
            : this(dsrs)
        {
            // The requested interval is added after the reports are processed, so the range covers
            // both the reports and the requested bounds.
            this.Interval.Extend(interval);
        }

        public IntervalSalesReports(DateTimeInterval interval, IEnumerable<DailySalesReport> dsrs)
            : this(dsrs)
        {
            this.Interval.Extend(interval);
        }

        public IntervalSalesReports(IEnumerable<DailySalesReport> dsrs)
        {
            if (dsrs == null)
            {
                throw new ArgumentNullException("dsrs");
            }

            if (dsrs.Count() == 0)
            {
                throw new ArgumentException("Interval sales reports requires at least one daily sales report.", "dsrs");
            }

            this.Interval = new SalesReportInterval();
            this.items = new List<IntervalSalesReport>();

            // Ordering by number makes group contents and group order independent of input order.
            foreach (var dsr in dsrs.OrderBy(i => i.Number))
            {
                Add(dsr);
            }
        }

        public int Count => this.items.Count;
        public SalesReportInterval Interval { get; }

        private void Add(DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            if (!dsr.IsClosed)
            {
                throw new ArgumentException("Closed daily sales report expected.", "dsr");
            }

            this.Interval.Extend(dsr);

            // Any stops at the first group whose TryMerge succeeds, so a report is merged at most
            // once. E.g. reports 1 and 3 with the same rates and report 2 with other rates give
            // the groups {1,3} and {2}.
            var result = items.Any(i => i.TryMerge(dsr));
            if (!result)
            {
                var intervalSalesReport = new IntervalSalesReport(dsr);
                this.items.Add(intervalSalesReport);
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
