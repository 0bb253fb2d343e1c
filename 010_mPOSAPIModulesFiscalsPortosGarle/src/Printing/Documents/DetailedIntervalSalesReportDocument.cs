/*
 * Detailed interval report: after the title and current date, it prints the overall interval.
 * Then, for every daily sales report of every interval, it adds a full copy-style section with its
 * own title, close date, sales summary and payments.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal class DetailedIntervalSalesReportDocument : IntervalSalesReportBaseDocument
    {
        private const string title = "PODROBNÁ INTERVALOVÁ UZÁVIERKA";

        public DetailedIntervalSalesReportDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
            : base(intervalSalesReports, currentDate)
        {
        }

        protected override string Title => title;

        protected override IEnumerable<byte> GetBody()
        {
            var byteCollection = new ByteCollection(Encoding)
                .AddRange(this.GetInterval(this.intervalSalesReports.Interval));

            // The nested loops flatten intervals into their daily reports in enumeration order;
            // each report needs a CloseDate, or its section's date line throws during rendering.
            foreach (var intervalSalesReport in this.intervalSalesReports)
            {
                foreach (var dsr in intervalSalesReport)
                {
                    var dsrCopyDocument = new DetailedIntervalSalesReportSectionDocument(dsr);

                    byteCollection.AddRange(dsrCopyDocument.GetBytes());
                }
            }

            return byteCollection.GetBytes();
        }

        /// <summary>
        /// Copy document with its informational footer removed, so the sections print back to back;
        /// the outer document keeps Document's empty footer.
        /// </summary>
        private class DetailedIntervalSalesReportSectionDocument : DailySalesReportCopyDocument
        {
            public DetailedIntervalSalesReportSectionDocument(DailySalesReport dailySalesReport)
                : base(dailySalesReport)
            {
            }

            protected override IEnumerable<byte> GetFooter()
            {
                return [];
            }
        }
    }
}
