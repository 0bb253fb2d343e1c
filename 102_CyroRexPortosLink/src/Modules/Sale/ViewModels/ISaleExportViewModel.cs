/*
 * Sale export screen surface: a daily sales reports selector, read-only CSV and DBF export flags,
 * and three export commands.
 */
using CyroRex.Portos.Link.Shared.Controls;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Sale.ViewModels;

internal interface ISaleExportViewModel
{
    IDailySalesReportsSelector DsrSelector { get; }
    bool IsExportToCsvEnabled { get; }
    bool IsExportToDbfEnabled { get; }
    ICommand ExportTicketsToDbfCommand { get; }
    ICommand ExportTicketsToCsvCommand { get; }
    ICommand ExportPlusToCsvCommand { get; }
}
