/*
 * Wraps a set of daily sales reports ordered by open date and precomputes quick-pick selections
 * from them. These are the latest report without FiscalInfo (still open), the latest report with
 * FiscalInfo (closed), and the first and last closed reports whose close date falls in the current
 * or previous month relative to `now`. Every pick is null when no report qualifies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public sealed class DailySalesReportsCollection : IReadOnlyCollection<DailySalesReport>
    {
        private readonly IReadOnlyCollection<DailySalesReport> items;

        public DailySalesReportsCollection(IEnumerable<DailySalesReport> items, DateTime now)
        {
            if (items is null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Ordered DSR collection
            this.items = items.OrderBy(dsr => dsr.OpenDate).ToList();

            // Current daily sales report
            CurrentDailySalesReport = this.items.LastOrDefault(dsr => dsr.FiscalInfo is null);

            // Previous daily sales report
            var fiscalInfos = this.items.Where(dsr => dsr.FiscalInfo != null).ToList();
            // "Previous" means the last closed report in open-date order, not in close-date order.
            PreviousDailySalesReport = fiscalInfos.LastOrDefault();

            // Current month
            {
                var startOfCurrentMonth = now.StartOfMonth();
                // Example: closed reports A, B, C in open-date order, with B and C closed on or
                // after the month start, give CurrentMonth = (B, C).
                var dsrRange = fiscalInfos.Where(dsr => dsr.FiscalInfo.CloseDate >= startOfCurrentMonth);
                if (dsrRange.Any())
                {
                    CurrentMonth = new DailySalesReportRange(dsrRange.FirstOrDefault(), dsrRange.LastOrDefault());
                }
            }

            // Previous month
            {
                var startOfPreviousMonth = now.StartOfPreviousMonth();
                var endOfPreviousMonth = now.EndOfPreviousMonth();

                // Both bounds are inclusive. From and To are the first and last matches by open
                // date.
                var dsrRange = fiscalInfos.Where(dsr => dsr.FiscalInfo.CloseDate >= startOfPreviousMonth && dsr.FiscalInfo.CloseDate <= endOfPreviousMonth);
                if (dsrRange.Any())
                {
                    PreviousMonth = new DailySalesReportRange(dsrRange.FirstOrDefault(), dsrRange.LastOrDefault());
                }
            }
        }

        public DailySalesReport CurrentDailySalesReport { get; }

        public DailySalesReport PreviousDailySalesReport { get; }

        public DailySalesReportRange CurrentMonth { get; }

        public DailySalesReportRange PreviousMonth { get; }

        #region IReadOnlyCollection<DailySalesReport> interface implementation

        public int Count => items.Count;

        public IEnumerator<DailySalesReport> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion
    }
}
