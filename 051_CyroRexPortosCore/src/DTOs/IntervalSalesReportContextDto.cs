/*
 * Turns a request for an interval sales report into an IntervalSalesReportContext, bounded either
 * by a date range or by a range of daily sales report numbers.
 */
using System;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class IntervalSalesReportContextDto
    {
        public DateTimeOffset? DsrDateFrom { get; set; }

        public DateTimeOffset? DsrDateTo { get; set; }

        public uint? DsrNumberFrom { get; set; }

        public uint? DsrNumberTo { get; set; }

        internal bool IsDsrSpecifiedByDate =>
            DsrDateFrom.HasValue && DsrDateTo.HasValue;

        internal bool IsDsrSpecifiedByNumber =>
            DsrNumberFrom.HasValue && DsrNumberTo.HasValue;

        public IntervalSalesReportContext ToModel(
            IntervalSalesReportType type)
        {
            // Exactly one complete pair must be given, and a pair with only one end set counts as
            // absent. For example, both dates plus only DsrNumberFrom takes the date branch. Both
            // dates plus both numbers, or neither pair, reaches the exception below.
            if (IsDsrSpecifiedByDate && !IsDsrSpecifiedByNumber)
            {
                DateTimeOffsetRange range = new DateTimeOffsetRange(
                    DsrDateFrom, DsrDateTo);
                return new IntervalSalesReportContext(
                    type, range);
            }
            else if (!IsDsrSpecifiedByDate && IsDsrSpecifiedByNumber)
            {
                // The uint values are cast to DailySalesReportNumber before the range is built.
                DailySalesReportNumberRange range = new DailySalesReportNumberRange(
                    (DailySalesReportNumber)DsrNumberFrom.Value, (DailySalesReportNumber)DsrNumberTo.Value);
                return new IntervalSalesReportContext(
                    type, range);
            }
            throw new InvalidOperationException(
                "Could not create interval sales report context."
                + " Pair of dates or pair of numbers must be specified."
            );
        }
    }
}
