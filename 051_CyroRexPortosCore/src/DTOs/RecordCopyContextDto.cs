/*
 * Turns a ticket number, plus either a daily sales report number or a report date, into a
 * RecordCopyContext model.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using CyroRex.Portos.Core.Models;
    using CyroRex.Portos.Core.Models.Primitives;
    using CyroRex.Portos.Core.Resources;

    public sealed class RecordCopyContextDto
    {
        public uint TicketNumber { get; set; }

        public uint? DailySalesReportNumber { get; set; }

        public DateTimeOffset? DailySalesReportDate { get; set; }

        /// <summary>
        /// The report number wins when both are set, so the date is then ignored. With neither set,
        /// this throws InvalidOperationException.
        /// </summary>
        public RecordCopyContext ToModel()
        {
            if (DailySalesReportNumber.HasValue)
                return new((TicketNumber)TicketNumber, (DailySalesReportNumber)DailySalesReportNumber.Value);

            if (DailySalesReportDate.HasValue)
                return new((TicketNumber)TicketNumber, DailySalesReportDate.Value);

            throw new InvalidOperationException(ValidationMessages.DailySalesReportNotSpecified);
        }
    }
}
