/*
 * Holds one fiscal's report list plus the selection: a flag and optional lower and upper report
 * numbers. Four commands fill the bounds from the list's precomputed current report, previous
 * report and month ranges, and set the flag by whether a value was found. The selector registers
 * these commands into its select-all composites and later reads the bounds through BindTo.
 */
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business;
using CyroRex.NData.Extensions;
using CyroRex.PrismWpfApp.Core.Mvvm;
using Prism.Commands;

namespace CyroRex.Portos.Link.Shared.Controls;

internal sealed class DailySalesReportsSelectorItem : BindableBaseEx, IDailySalesReportsSelectorItem
{
    private bool isSelected;
    /// <summary>
    /// Inclusive bounds on report number; null means unbounded on that side.
    /// </summary>
    private uint? from;
    private uint? to;

    public DailySalesReportsSelectorItem(Fiscal fiscal, DailySalesReportsCollection dailySalesReports)
    {
        Fiscal = fiscal ?? throw new ArgumentNullException(nameof(fiscal));
        DailySalesReports = dailySalesReports ?? throw new ArgumentNullException(nameof(dailySalesReports));

        SelectCurrentDailySalesReportCommand = new DelegateCommand(OnSelectCurrentDsr);
        SelectPreviousDailySalesReportCommand = new DelegateCommand(OnSelectPreviousDsr);
        SelectCurrentMonthDailySalesReportsCommand = new DelegateCommand(OnSelectCurrentMonthDsrs);
        SelectPreviousMonthDailySalesReportsCommand = new DelegateCommand(OnSelectPreviousMonthDsrs);
    }

    public Fiscal Fiscal { get; }
    public DailySalesReportsCollection DailySalesReports { get; }
    IReadOnlyCollection<DailySalesReport> IDailySalesReportsSelectorItem.DailySalesReports => DailySalesReports;

    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    public uint? From
    {
        get => from;
        set => SetProperty(ref from, value);
    }

    public uint? To
    {
        get => to;
        set => SetProperty(ref to, value);
    }

    public ICommand SelectCurrentDailySalesReportCommand { get; }
    public ICommand SelectPreviousDailySalesReportCommand { get; }
    public ICommand SelectCurrentMonthDailySalesReportsCommand { get; }
    public ICommand SelectPreviousMonthDailySalesReportsCommand { get; }

    private void OnSelectCurrentDsr()
    {
        var cdsr = DailySalesReports.CurrentDailySalesReport?.Number;

        // Both bounds get one number, e.g. open report 42 gives 42..42. With no open report both
        // become null and the item is deselected, rather than staying selected and querying every
        // report of the fiscal.
        From = To = cdsr;
        IsSelected = cdsr != null;
    }

    private void OnSelectPreviousDsr()
    {
        var pdsr = DailySalesReports.PreviousDailySalesReport?.Number;

        // Same pattern, using the latest closed report.
        From = To = pdsr;
        IsSelected = pdsr != null;
    }

    private void OnSelectCurrentMonthDsrs()
    {
        var currentMonth = DailySalesReports.CurrentMonth;

        // The range's bounds are cast to uint?, and IsSpecified decides the flag independently of
        // those casts.
        From = (uint?)currentMonth.From;
        To = (uint?)currentMonth.To;
        IsSelected = currentMonth.IsSpecified();
    }

    private void OnSelectPreviousMonthDsrs()
    {
        var previousMonth = DailySalesReports.PreviousMonth;

        From = (uint?)previousMonth.From;
        To = (uint?)previousMonth.To;
        IsSelected = previousMonth.IsSpecified();
    }

    /// <summary>
    /// The bounds are cleared and the item is deselected, so it does not query with no range.
    /// </summary>
    public void ClearSelection()
    {
        From = To = null;
        IsSelected = false;
    }
}
