/*
 * Implements ISaleStatsViewModel with bare auto-properties and no constructor or logic, so every
 * member keeps its default value.
 */
using CyroRex.Portos.Link.Modules.Shared.Controls;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.SaleStats.ViewModels.Mocks
{
    internal sealed class SaleStatsViewModelMock : ISaleStatsViewModel
    {
        public DateTime DateTimeFrom { get; set; }
        public DateTime DateTimeTo { get; set; }
        public IFiscalMultiSelector Fiscals { get; }
        public IStockTransferTypeMultiSelector StockTransferTypes { get; }

        public ICommand ExportSalesStatsToXlsCommand { get; }
    }
}
