/*
 * Read-only facts about a closed fiscal record, grouped by regions into ticket, daily sales,
 * closed record, business rule and online data.
 */
using CyroRex.Portos.Core.Models.Primitives;
using System;

namespace CyroRex.Portos.Core.Models
{
    public interface IFiscalClosedRecordInfo
    {
        #region Ticket Properties

        TicketNumber Number { get; }

        #endregion

        #region DailySales Properties

        DailySalesReportNumber DailySalesReportNumber { get; }

        #endregion

        #region ClosedRecord Properties

        /// <summary>
        /// DateTimeOffset keeps the UTC offset together with the close time.
        /// </summary>
        DateTimeOffset CloseDate { get; }

        #endregion

        #region BusinessRules Properties

        string FiscalMemorySerialNumber { get; }

        #endregion

        #region Online Properties

        string TicketId { get; }
        bool TicketIsOnline { get; }
        TicketForm TicketForm { get; }
        TicketFormOptions TicketFormOptions { get; }

        #endregion
    }
}
