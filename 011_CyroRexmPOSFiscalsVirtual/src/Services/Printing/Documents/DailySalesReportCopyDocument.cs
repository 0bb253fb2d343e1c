/*
 * Printout of a stored daily sales report marked as a copy; only its name and title differ from
 * the closing-time report document.
 */
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class DailySalesReportCopyDocument: DailySalesReportBaseDocument
    {
        private readonly string documentName;
        private readonly string dsrTitle;

        public DailySalesReportCopyDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            this.documentName = $"Copy of daily sales report #{dailySalesReport.Number}";
            // The ,-4 pads the number on the right to four characters, so report 7 gives "#7   ".
            this.dsrTitle = $"KÓPIA DENNEJ UZÁVIERKY #{this.dailySalesReport.Number,-4}";
        }

        public override string Name
            => this.documentName;

        protected override string Title => this.dsrTitle;
    }
}
