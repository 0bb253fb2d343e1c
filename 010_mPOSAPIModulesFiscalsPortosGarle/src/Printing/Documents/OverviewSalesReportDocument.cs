/*
 * Overview printout of a daily sales report that is still open. It reuses the daily layout,
 * payments included, but in place of the close date it prints the current date and the report
 * number.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal class OverviewSalesReportDocument : DailySalesReportBaseDocument
    {
        private readonly DailySalesReport currentDsr;
        private readonly DateTime currentDate;

        public OverviewSalesReportDocument(DailySalesReport currentDsr, DateTime currentDate)
            : base(currentDsr)
        {
            this.currentDsr = currentDsr ?? throw new ArgumentNullException(nameof(currentDsr));
            this.currentDate = currentDate;

            // Null is already rejected by the base constructors; this rejects a closed report at
            // construction time.
            if (!currentDsr.IsOpened)
            {
                throw new ArgumentException("Opened daily sales report expected.", nameof(currentDsr));
            }
        }

        protected override string Title => "PREHĽADOVÁ UZÁVIERKA";

        protected override IEnumerable<byte> GetDateInfo()
        {
            // The report number is right-aligned in 4 columns after a 37-column label.
            var bytes = new ByteCollection(Encoding)
                .AddRange(this.GetCurrentDate(this.currentDate))
                .AddFormatLine(InvariantCulture, "{0,-37} {1,4}", "Číslo dennej uzávierky:", this.currentDsr.Number);

            return bytes.GetBytes();
        }
    }
}
