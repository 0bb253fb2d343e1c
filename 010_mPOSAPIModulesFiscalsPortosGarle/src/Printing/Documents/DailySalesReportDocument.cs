/*
 * Prints a daily sales report under its regular title, with the report number; all other layout
 * comes from DailySalesReportBaseDocument.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

    internal class DailySalesReportDocument : DailySalesReportBaseDocument
    {
        private readonly string dsrTitle;

        public DailySalesReportDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            // The title is built once, after the base constructors have rejected a null report.
            this.dsrTitle = string.Format("DENNÁ UZÁVIERKA #{0,-4}", this.dailySalesReport.Number);
        }

        protected override string Title => this.dsrTitle;
    }
}
