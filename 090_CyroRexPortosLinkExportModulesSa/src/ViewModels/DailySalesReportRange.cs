using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    /// <summary>
    /// The first and the last daily sales report of a period.
    /// </summary>
    public sealed class DailySalesReportRange : Range<DailySalesReport>
    {
        public DailySalesReportRange(DailySalesReport from, DailySalesReport to)
            : base(from, to)
        {
        }
    }
}
