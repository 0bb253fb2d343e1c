/*
 * Sorts one fiscal's daily sales reports by open date. Once, in the constructor, it derives the
 * latest open report, the latest closed report, and the number ranges of reports closed in the
 * current and previous month relative to the given time. Enumeration and Count read the sorted
 * copy.
 */
using System.Linq;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Link.Shared.Controls;

internal sealed class DailySalesReportsCollection : IReadOnlyCollection<DailySalesReport>
{
    private readonly IReadOnlyCollection<DailySalesReport> items;

    public DailySalesReportsCollection(IEnumerable<DailySalesReport> items, DateTime now)
    {
        if (items == null) throw new ArgumentNullException(nameof(items));

        // Sorting first makes every "last" below mean latest by OpenDate.
        this.items = items.OrderBy(dsr => dsr.OpenDate).ToList();
        CurrentDailySalesReport = this.items.LastOrDefault(dsr => !dsr.IsClosed);

        var closedDsrs = this.items.Where(dsr => dsr.IsClosed).ToList();
        PreviousDailySalesReport = closedDsrs.LastOrDefault();

        var startOfCurrentMonth = now.StartOfMonth();
        // Only a lower bound is applied, so reports closed after now also count toward the current
        // month.
        var currentMonthDsrs = closedDsrs.Where(dsr => dsr.CloseDate >= startOfCurrentMonth).ToArray();
        // The bounds are the numbers of the first and last closed reports in open-date order, e.g.
        // closed reports 41, 42, 43 give 41..43; with none, a parameterless range is used.
        CurrentMonth = currentMonthDsrs.Length != 0 ? new DailySalesReportNumberRange((DailySalesReportNumber)currentMonthDsrs[0].Number, (DailySalesReportNumber)currentMonthDsrs[^1].Number) : new DailySalesReportNumberRange();

        var startOfPreviousMonth = now.StartOfPreviousMonth();
        var endOfPreviousMonth = now.EndOfPreviousMonth();
        var previousMonthDsrs = closedDsrs.Where(dsr => dsr.CloseDate >= startOfPreviousMonth && dsr.CloseDate <= endOfPreviousMonth).ToArray();
        PreviousMonth = previousMonthDsrs.Length != 0 ? new DailySalesReportNumberRange((DailySalesReportNumber)previousMonthDsrs[0].Number, (DailySalesReportNumber)previousMonthDsrs[^1].Number) : new DailySalesReportNumberRange();
    }

    public DailySalesReport CurrentDailySalesReport { get; }
    public DailySalesReport PreviousDailySalesReport { get; }
    public DailySalesReportNumberRange CurrentMonth { get; }
    public DailySalesReportNumberRange PreviousMonth { get; }

    public int Count => items.Count;

    public IEnumerator<DailySalesReport> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
