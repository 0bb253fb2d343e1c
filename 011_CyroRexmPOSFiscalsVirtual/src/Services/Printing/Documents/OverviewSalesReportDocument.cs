/*
 * Prints the overview report for the daily sales report that is still open, under the title
 * PREHĽADOVÁ UZÁVIERKA. Its date block shows the current date and the number of that report.
 */
using System;
using CyroRex.ByteArray;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class OverviewSalesReportDocument : DailySalesReportBaseDocument
    {
        private readonly DailySalesReport currentDsr;
        private readonly DateTime currentDate;

        private const string documentName = "Overview daily sales report";

        public OverviewSalesReportDocument(DailySalesReport currentDsr, DateTime currentDate)
            : base(currentDsr)
        {
            this.currentDsr = currentDsr ?? throw new ArgumentNullException("currentDsr");
            this.currentDate = currentDate;

            // A closed report is rejected with ArgumentException. A null report is caught by the
            // line above before IsOpened is read.
            if (!currentDsr.IsOpened)
            {
                throw new ArgumentException("Opened daily sales report expected.", "currentDsr");
            }
        }

        public override string Name => documentName;

        protected override string Title => "PREHĽADOVÁ UZÁVIERKA";

        /// <summary>
        /// The report number is right-aligned in 4 columns after a 37-column label, filling 42
        /// columns.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<byte> GetDateInfo() => new ByteCollection(Document.Encoding)
            .AddRange(GetCurrentDate(currentDate))
            .AddFormatLine(InvariantCulture, "{0,-37} {1,4}", "Číslo dennej uzávierky:", currentDsr.Number)
            .GetBytes();
    }
}
