using System;
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Shared.Controls;

namespace CyroRex.Portos.Link.Modules.StockItemStats.ViewModels.Mocks;

#if DEBUG
internal class StockItemStatsViewModelMock : IStockItemStatsViewModel
{
    public IPlu? Plu { get; set; } = new Plu { Name = "Minerálna voda 0,33l", Code = 1058, StockName = "S01" };
    public IStockTransferTypeMultiSelector StockTransferTypes { get; } = new StockTransferTypeMultiSelector([]);

    public DateTime DateTimeFrom { get; set; }
    public DateTime DateTimeTo { get; set; }
    public ICommand ExportStatsToXlsCommand { get; }
    public ICommand OpenPluSearchDialogCommand { get; }
    public ICommand ClearSelectedPluCommand { get; }
}
#endif
