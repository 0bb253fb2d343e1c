/*
 * Identifies which daily sales report to copy, either by report number or by date, and turns that
 * choice into a DailySalesReportCopyContext.
 */
using System;

using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.DTOs
{
    public class DailySalesReportCopyContextDto
    {
        public DailySalesReportCopyContext ToModel()
        {
            // The number wins when both are set. For example, with number 12 and a date given, the
            // context is built from 12 and the date is ignored. With neither set, ToModel throws
            // InvalidOperationException.
            if (DailySalesReportNumber.HasValue)
            {
                return new DailySalesReportCopyContext((DailySalesReportNumber)DailySalesReportNumber.Value);
            }

            if (DailySalesReportDate.HasValue)
            {
                return new DailySalesReportCopyContext(DailySalesReportDate.Value);
            }

            throw new InvalidOperationException(ValidationMessages.DailySalesReportNotSpecified);
        }

        public uint? DailySalesReportNumber { get; set; }
        public DateTimeOffset? DailySalesReportDate { get; set; }
    }
}
