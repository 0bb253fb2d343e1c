/*
 * Prints one summary that covers several sales reports in an interval. Each report is rendered
 * with the shared sales report body under its own interval lines.
 */
using System;
using System.Collections.Generic;
using CyroRex.ByteArray;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class SummaryIntervalSalesReportDocument : IntervalSalesReportBaseDocument
    {
        private readonly string documentName;

        private const string title = "SUMÁRNA INTERVALOVÁ UZÁVIERKA";
        
        public SummaryIntervalSalesReportDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
            : base(intervalSalesReports, currentDate)
        {
            // The base constructor runs first, so a null argument throws ArgumentNullException
            // there before this line dereferences it. Numbers 5 and 9 give the name "Summary
            // interval sales report #5 - #9".
            var numericInterval = intervalSalesReports.Interval.Numeric;

            var start = numericInterval.From;
            var end = numericInterval.To;

            documentName = string.Format("Summary interval sales report #{0} - #{1}", start, end);
        }

        public override string Name => documentName;

        protected override string Title => title;

        protected override IEnumerable<byte> GetBody()
        {
            var byteCollection = new ByteCollection(Document.Encoding);

            // The overall range and a separator are printed only when there are two or more
            // reports. With one report, only its own interval lines appear.
            if (intervalSalesReports.Count > 1)
            {
                byteCollection
                    .AddRange(GetInterval(intervalSalesReports.Interval))
                    .AddLine(Document.Separator);
            }

            foreach (var currentIntervalSalesReport in intervalSalesReports)
            {
                // Each report starts with a blank line, then its interval lines, then its body.
                byteCollection
                    .AddLine()
                    .AddLine(GetInterval(currentIntervalSalesReport.Interval))
                    .AddRange(GetSalesReportBody(currentIntervalSalesReport));
            }

            return byteCollection.GetBytes();
        }
    }
}
