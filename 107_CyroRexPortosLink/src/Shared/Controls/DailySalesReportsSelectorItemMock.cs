/*
 * Supplies fixed sample data through IDailySalesReportsSelectorItem: a preselected item covering
 * report numbers 1 to 2, with the fiscal name taken from the constructor argument.
 */
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using Prism.Commands;

namespace CyroRex.Portos.Link.Shared.Controls;

internal sealed class DailySalesReportsSelectorItemMock : IDailySalesReportsSelectorItem
{
    public DailySalesReportsSelectorItemMock(string fiscalName = "garleLia")
    {
        Fiscal = new Fiscal() { Name = fiscalName };

        // A plain array kept in listed order. Report 1 opened two days ago and closed three hours
        // later; report 2 opened yesterday with no close date set.
        DailySalesReports = new[]
                            {
                                new DailySalesReport()
                                {
                                    OpenDate = DateTime.Now.AddDays(-2),
                                    CloseDate = DateTime.Now.AddDays(-2).AddHours(3),
                                    Number = 1
                                },
                                new DailySalesReport()
                                {
                                    OpenDate = DateTime.Now.AddDays(-1),
                                    Number = 2
                                },
                            };
    }

    public Fiscal Fiscal { get; }
    public IReadOnlyCollection<DailySalesReport> DailySalesReports { get; }
    public bool IsSelected { get; set; } = true;
    public uint? From { get; set; } = 1;
    public uint? To { get; set; } = 2;
    /// <summary>
    /// The commands are null and ClearSelection does nothing, so selection actions have no effect
    /// on this item.
    /// </summary>
    public ICommand SelectCurrentDailySalesReportCommand => null;
    public ICommand SelectPreviousDailySalesReportCommand => null;
    public ICommand SelectCurrentMonthDailySalesReportsCommand => null;
    public ICommand SelectPreviousMonthDailySalesReportsCommand => null;
    public void ClearSelection()
    {

    }
}
