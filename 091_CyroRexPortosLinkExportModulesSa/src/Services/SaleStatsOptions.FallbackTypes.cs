using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services
{
    internal sealed partial class SaleStatsOptions
    {
        /// <summary>
        /// With no type chosen, the statistics take every type they count: sales, outcomes and
        /// invoices.
        /// </summary>
        private static StockTransferType[] GetFallbackTypes() => new[]
        {
            StockTransferType.Sale,
            StockTransferType.Outcome,
            StockTransferType.Invoice,
        };
    }
}
