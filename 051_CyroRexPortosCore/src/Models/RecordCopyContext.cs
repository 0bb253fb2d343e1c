using CyroRex.Portos.Core.Models.Primitives;
using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Provides 'copy from original facture' context - describes original facture relevant data.
    /// </summary>
    public sealed class RecordCopyContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordCopyContext"/> with the <paramref name="ticketNumber"/> and <paramref name="dailySalesReportNumber"/>.
        /// </summary>
        /// <param name="ticketNumber">The <see cref="TicketNumber"/> number of the ticket</param>
        /// <param name="dailySalesReportNumber">The <see cref="DailySalesReportNumber"/> number of the daily sales report.</param>
        public RecordCopyContext(TicketNumber ticketNumber, DailySalesReportNumber dailySalesReportNumber) : this(ticketNumber)
        {
            // Only the report number is set here; DailySalesReportDate stays null, so callers tell
            // the two forms apart by which nullable property has a value.
            DailySalesReportNumber = dailySalesReportNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordCopyContext"/> with the <paramref name="ticketNumber"/> and <paramref name="dailySalesReportDate"/>.
        /// </summary>
        /// <param name="ticketNumber">The <see cref="TicketNumber"/> number of the ticket</param>
        /// <param name="dailySalesReportDate">The <see cref="DateTimeOffset"/> date of the daily sales report .</param>
        public RecordCopyContext(TicketNumber ticketNumber, DateTimeOffset dailySalesReportDate) : this(ticketNumber)
        {
            // Only the report date is set here; DailySalesReportNumber stays null, so exactly one
            // of the two report identifiers is present on any instance.
            DailySalesReportDate = dailySalesReportDate;
        }

        /// <summary>
        /// Kept private so every instance carries either a report number or a report date in
        /// addition to the ticket number.
        /// </summary>
        private RecordCopyContext(TicketNumber ticketNumber)
        {
            TicketNumber = ticketNumber;
        }

        /// <summary>
        /// Gets a <see cref="TicketNumber"/> value representing original ticket number.
        /// </summary>
        public TicketNumber TicketNumber { get; }

        /// <summary>
        /// Gets a <see cref="DailySalesReportNumber"/> value representing original daily sales report number.
        /// </summary>
        public DailySalesReportNumber? DailySalesReportNumber { get; }

        /// <summary>
        /// Gets a <see cref="DateTimeOffset"/> value representing original daily sales report date.
        /// </summary>
        public DateTimeOffset? DailySalesReportDate { get; }
    }
}
