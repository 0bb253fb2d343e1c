/*
 * Describes one interval sales report as a report type plus a range, which is either a
 * report-number range or a date-time-offset range. Each public constructor first chains to the
 * private one to set Type, then rejects a null or unbounded range and stores it, so the other
 * range property stays null. Callers must check which range is non-null to tell which kind of
 * interval the context holds.
 */
using System;
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models
{
    public sealed class IntervalSalesReportContext
    {
        public IntervalSalesReportContext(IntervalSalesReportType type, DailySalesReportNumberRange numberRange)
            : this(type)
        {
            if (numberRange is null)
            {
                throw new ArgumentNullException(nameof(numberRange));
            }

            // Both ends of the range must be set; an open-ended range is refused even though its
            // type accepts one.
            if (!numberRange.IsBounded())
            {
                throw new ArgumentException("Both sides of interval range expected.", nameof(numberRange));
            }

            NumberRange = numberRange;
        }

        public IntervalSalesReportContext(IntervalSalesReportType type, DateTimeOffsetRange dateTimeOffsetRange)
            : this(type)
        {
            if (dateTimeOffsetRange is null)
            {
                throw new ArgumentNullException(nameof(dateTimeOffsetRange));
            }

            if (!dateTimeOffsetRange.IsBounded())
            {
                throw new ArgumentException("Both sides of interval range expected.", nameof(dateTimeOffsetRange));
            }

            DateTimeOffsetRange = dateTimeOffsetRange;
        }

        /// <summary>
        /// Shared by both public constructors so that Type is assigned once, before the range
        /// checks run.
        /// </summary>
        private IntervalSalesReportContext(IntervalSalesReportType intervalSalesReport)
        {
            Type = intervalSalesReport;
        }

        public DailySalesReportNumberRange NumberRange { get; }
        public DateTimeOffsetRange DateTimeOffsetRange { get; }
        public IntervalSalesReportType Type { get; }
    }
}
