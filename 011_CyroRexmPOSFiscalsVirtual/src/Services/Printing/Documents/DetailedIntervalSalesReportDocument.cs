/*
 * Builds the detailed interval report. The interval line comes first, then every daily report in
 * the set is rendered in full with the copy layout. Each rendering is appended in order, so the
 * body is a chain of report copies. A nested subclass drops each copy's footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.ByteArray;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class DetailedIntervalSalesReportDocument: IntervalSalesReportBaseDocument
    {
        private readonly string documentName;
        private const string title = "PODROBNÁ INTERVALOVÁ UZÁVIERKA";

        public DetailedIntervalSalesReportDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
            : base(intervalSalesReports, currentDate)
        {
            var intervalsNumericInterval = intervalSalesReports.Interval.Numeric;
            var from = intervalsNumericInterval.From;
            var to = intervalsNumericInterval.To;

            // The name uses the numeric bounds of the interval, so reports 3 to 9 give "Detailed
            // interval sales report #3 - #9".
            this.documentName = $"Detailed interval sales report #{from} - #{to}";
        }

        public override string Name
            => this.documentName;
        
        protected override string Title => title;

        protected override IEnumerable<byte> GetBody()
        {
            var bytes = new ByteCollection(Document.Encoding)
                .AddRange(GetInterval(intervalSalesReports.Interval));
            
            // There are two levels: the outer set yields groups and each group yields daily
            // reports. Output order follows the enumeration order of both.
            foreach (var intervalSalesReport in intervalSalesReports)
                foreach (var dsr in intervalSalesReport)
                {
                    var dsrDocument = new DetailedIntervalSalesReportSectionDocument(dsr);
                    bytes.AddRange(dsrDocument.GetBytes());
                }

            return bytes.GetBytes();
        }

        /// <summary>
        /// Reuses the copy layout, including its title and closed-report date line, for each
        /// section.
        /// </summary>
        private class DetailedIntervalSalesReportSectionDocument : DailySalesReportCopyDocument
        {
            public DetailedIntervalSalesReportSectionDocument(DailySalesReport dailySalesReport)
                : base(dailySalesReport)
            {
            }
            
            protected override IEnumerable<byte> GetFooter()
            {
                return Enumerable.Empty<byte>();
            }
        }
    }
}
