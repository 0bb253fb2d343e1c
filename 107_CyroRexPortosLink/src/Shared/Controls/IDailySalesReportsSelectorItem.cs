/*
 * Contract for one fiscal's selection, with a default BindTo that turns the selection into ticket
 * filters.
 */
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business;
using CyroRex.NData.Extensions;

namespace CyroRex.Portos.Link.Shared.Controls;

public interface IDailySalesReportsSelectorItem
{
    Fiscal Fiscal { get; }
    IReadOnlyCollection<DailySalesReport> DailySalesReports { get; }
    bool IsSelected { get; set; }
    uint? From { get; set; }
    uint? To { get; set; }
    ICommand SelectCurrentDailySalesReportCommand { get; }
    ICommand SelectPreviousDailySalesReportCommand { get; }
    ICommand SelectCurrentMonthDailySalesReportsCommand { get; }
    ICommand SelectPreviousMonthDailySalesReportsCommand { get; }
    void ClearSelection();

    /// <summary>
    /// Always filters on the fiscal name and adds each bound only when set, both inclusive. From 5
    /// with To null matches report numbers 5 and above; with both null, only the fiscal name
    /// filters.
    /// </summary>
    void BindTo(TicketQuery query)
    {
        query.Filter.CloseInfoFiscalName.Equal(Fiscal.Name);

        if (From != null)
        {
            query.Filter.CloseInfoDailySalesReportNumber.GreaterThanOrEqual(From.Value);
        }

        if (To != null)
        {
            query.Filter.CloseInfoDailySalesReportNumber.LessThanOrEqual(To.Value);
        }
    }
}
