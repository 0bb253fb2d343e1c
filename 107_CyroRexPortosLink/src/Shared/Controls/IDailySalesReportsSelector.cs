/*
 * Contract for choosing daily sales report ranges per fiscal: the items, four commands that apply
 * one selection to every item, loading, clearing, and fetching the tickets of the selected ranges.
 */
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business;

namespace CyroRex.Portos.Link.Shared.Controls;

public interface IDailySalesReportsSelector
{
    IReadOnlyCollection<IDailySalesReportsSelectorItem> Items { get; }
    
    ICommand SelectAllCurrentDailySalesReportsCommand { get; }
    ICommand SelectAllPreviousDailySalesReportsCommand { get; }
    ICommand SelectAllCurrentMonthDailySalesReportsCommand { get; }
    ICommand SelectAllPreviousMonthDailySalesReportsCommand { get; }

    Task<IReadOnlyCollection<Ticket>> GetTicketsAsync(CancellationToken cancellationToken);
    void ClearSelection();
    Task EnsureDataLoaded();
}
