/*
 * Supplies a fixed selector with four sample items under different fiscal names. It loads nothing
 * and returns no tickets.
 */
using System.Windows.Input;
using CyroRex.Portos.Link.Business;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Shared.Controls;

public sealed class DailySalesReportsSelectorMock : IDailySalesReportsSelector
{
    public DailySalesReportsSelectorMock()
    {
        Items = new IDailySalesReportsSelectorItem[]
                {
                    new DailySalesReportsSelectorItemMock(),
                    new DailySalesReportsSelectorItemMock(fiscalName: "garleLia 2"),
                    new DailySalesReportsSelectorItemMock(fiscalName: "garleLia 3"),
                    new DailySalesReportsSelectorItemMock(fiscalName: "Virtual"),
                };
    }

    public IReadOnlyCollection<IDailySalesReportsSelectorItem> Items { get; }
    /// <summary>
    /// The four command properties are never assigned and stay null.
    /// </summary>
    public ICommand SelectAllCurrentDailySalesReportsCommand { get; }
    public ICommand SelectAllPreviousDailySalesReportsCommand { get; }
    public ICommand SelectAllCurrentMonthDailySalesReportsCommand { get; }
    public ICommand SelectAllPreviousMonthDailySalesReportsCommand { get; }
    /// <summary>
    /// Completes immediately with an empty ticket list, regardless of the items' preselected
    /// ranges. EnsureDataLoaded likewise completes at once.
    /// </summary>
    public Task<IReadOnlyCollection<Ticket>> GetTicketsAsync(CancellationToken cancellationToken) => Task.FromResult<IReadOnlyCollection<Ticket>>(Array.Empty<Ticket>());
    public void ClearSelection()
    {

    }

    public Task EnsureDataLoaded() => Task.CompletedTask;
}
