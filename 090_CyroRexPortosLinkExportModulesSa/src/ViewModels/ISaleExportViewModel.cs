/*
 * Export screen contract: ticket export to DBF or CSV, Plu export to CSV, the daily sales report
 * selector, and export history for display.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public interface ISaleExportViewModel
    {
        ICommand ExportTicketsToDbfCommand { get; }
        ICommand ExportTicketsToCsvCommand { get; }
        ICommand ExportPlusToCsvCommand { get; }
        IDailySalesReportsSelectionViewModel DsrSelector { get; }
        IReadOnlyCollection<ExportHistoryItem> ExportHistory { get; }
    }
}
