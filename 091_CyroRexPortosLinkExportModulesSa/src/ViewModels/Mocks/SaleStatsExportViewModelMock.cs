using CyroRex.mPOS.Core.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.ViewModels.Mocks;

internal class SaleStatsExportViewModelMock : ISaleStatsExportViewModel
{
    public ObservableCollection<Fiscal> Fiscals { get; } = new()
    {
        new Fiscal { Name = "garleLia 1" },
        new Fiscal { Name = "garleLia 2" },
    };

    public SaleStatsExportViewModelMock()
    {
        // The options are listed here as Invoice, Sale, Outcome, while the real view model lists
        // them as Sale, Invoice, Outcome.
        StockTransferTypeOptions = new List<StockTransferTypeOption>()
        {
            new StockTransferTypeOption(StockTransferType.Invoice),
            new StockTransferTypeOption(StockTransferType.Sale),
            new StockTransferTypeOption(StockTransferType.Outcome),
        };
    }

    public DateTime DateTimeFrom { get; set; }

    public DateTime DateTimeTo { get; set; }

    public ObservableCollection<Fiscal> SelectedFiscals { get; }

    public IList<StockTransferTypeOption> StockTransferTypeOptions { get; }

    public ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; } = new ObservableCollection<StockTransferTypeOption>();

    public ICommand ExportSalesStatsToXlsCommand { get; set; }
}
