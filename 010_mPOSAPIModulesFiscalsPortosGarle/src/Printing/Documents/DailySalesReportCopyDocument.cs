/*
 * Titles a daily sales report printout as a copy, with the report number in the title; all other
 * layout is inherited.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

    internal class DailySalesReportCopyDocument : DailySalesReportBaseDocument
    {
        private readonly string dsrTitle;

        public DailySalesReportCopyDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            // {0,-4} pads the number on the right to four characters, e.g. 7 gives "#7   ", and
            // longer numbers are not cut.
            this.dsrTitle = string.Format(Document.InvariantCulture, "KÓPIA DENNEJ UZÁVIERKY #{0,-4}", this.dailySalesReport.Number);
        }

        protected override string Title => this.dsrTitle;
    }
}
