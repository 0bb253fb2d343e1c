/*
 * Summary interval report: after the title and current date, it prints each interval's own range
 * and sales summary. The overall range and a separator come first only when there is more than one
 * interval. No payments section or footer is printed.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal class SummaryIntervalSalesReportDocument : IntervalSalesReportBaseDocument
    {
        private const string title = "SUMÁRNA INTERVALOVÁ UZÁVIERKA";

        public SummaryIntervalSalesReportDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
            : base(intervalSalesReports, currentDate)
        {
        }

        protected override string Title => title;

        protected override IEnumerable<byte> GetBody()
        {
            var byteCollection = new ByteCollection(Encoding);

            // A count of 0 or 1 skips the overall range and its separator.
            if (this.intervalSalesReports.Count > 1)
            {
                byteCollection
                    .AddRange(this.GetInterval(this.intervalSalesReports.Interval))
                    .AddLine(Separator);
            }

            foreach (var intervalSalesReport in intervalSalesReports)
            {
                // Each interval starts with a blank line, then its range, then the same summary
                // block that daily reports use.
                byteCollection
                    .AddLine()
                    .AddLine(this.GetInterval(intervalSalesReport.Interval))
                    .AddRange(this.GetSalesReportBody(intervalSalesReport));
            }

            return byteCollection.GetBytes();
        }
    }
}
