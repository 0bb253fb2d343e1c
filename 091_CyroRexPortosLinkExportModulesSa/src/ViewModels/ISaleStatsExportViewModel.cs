/*
 * Describes the state a sale-stats export screen binds to: a date range, the available fiscals and
 * transfer types, the user's selections of each, and a command that starts the export.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.ViewModels
{
    interface ISaleStatsExportViewModel
    {
        DateTime DateTimeFrom { get; set; }

        DateTime DateTimeTo { get; set; }

        ObservableCollection<Fiscal> Fiscals { get; }

        ObservableCollection<Fiscal> SelectedFiscals { get; }

        IList<StockTransferTypeOption> StockTransferTypeOptions { get; }

        ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; }

        ICommand ExportSalesStatsToXlsCommand { get; }
    }
}
