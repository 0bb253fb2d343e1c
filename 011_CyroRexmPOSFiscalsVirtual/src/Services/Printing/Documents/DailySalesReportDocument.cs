/*
 * Printout of a daily sales report at closing time; it differs from the copy only in its name and
 * title text.
 */
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class DailySalesReportDocument: DailySalesReportBaseDocument
    {
        private readonly string documentName;
        private readonly string dsrTitle;

        public DailySalesReportDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            this.documentName = $"Daily sales report #{this.dailySalesReport.Number}";
            // Same right padding as the copy title: number 12 becomes "#12  ".
            this.dsrTitle = $"DENNÁ UZÁVIERKA #{this.dailySalesReport.Number,-4}";
        }

        public override string Name
            => this.documentName;

        protected override string Title => this.dsrTitle;
    }
}
