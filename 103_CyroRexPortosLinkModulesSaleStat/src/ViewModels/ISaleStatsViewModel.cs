/*
 * View model contract for the statistics screen: a date range, fiscal and stock-transfer-type
 * selections, and an export command.
 */
using CyroRex.Portos.Link.Modules.Shared.Controls;
using System;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.SaleStats.ViewModels;

internal interface ISaleStatsViewModel
{
    DateTime DateTimeFrom { get; set; }
    DateTime DateTimeTo { get; set; }
    IFiscalMultiSelector Fiscals { get; }
    IStockTransferTypeMultiSelector StockTransferTypes { get; }
    
    ICommand ExportSalesStatsToXlsCommand { get; }
}
