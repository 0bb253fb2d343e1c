/*
 * Identifies a daily sales report to copy either by its number or by its date; whichever
 * constructor is used sets one property and leaves the other null.
 */
using System;
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models;

public sealed class DailySalesReportCopyContext
{
    public DailySalesReportCopyContext(DailySalesReportNumber dailySalesReportNumber)
    {
        DailySalesReportNumber = dailySalesReportNumber;
    }

    public DailySalesReportCopyContext(DateTimeOffset dailySalesReportDate)
    {
        DailySalesReportDate = dailySalesReportDate;
    }

    public DailySalesReportNumber? DailySalesReportNumber { get; set; }
    public DateTimeOffset? DailySalesReportDate { get; set; }
}
