using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Fiscals.Virtual.Services;

namespace CyroRex.mPOS.Fiscals.Virtual.Repositories
{
    internal class TicketService : Services.ITicketService
    {
        private readonly string fiscalName;
        private readonly ITicketRepository tickets;

        public TicketService(string fiscalName, ITicketRepository tickets)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            this.fiscalName = fiscalName;
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
        }

        /// <summary>
        /// Gets the ticket by specified parameters.
        /// </summary>
        /// <param name="dsrNo">The daily sales report number.</param>
        /// <param name="ticketNo">The ticket number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The ticket if qureried value is match, otherwise <see langword="null"/>.
        /// </returns>
        public Task<Ticket> Get(uint dsrNo, uint ticketNo, CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            // A ticket number identifies a ticket only together with its daily sales report
            // number, so both filters are required.
            query.Filter.CloseInfoDailySalesReportNumber.Equal(dsrNo);
            query.Filter.CloseInfoNumber.Equal(ticketNo);

            return GetFirstOrDefault(query, cancellationToken);
        }

        /// <summary>
        /// Gets the last closed ticket by daily sales report number.
        /// </summary>
        /// <param name="dsrNo">The daily sales report number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The ticket if qureried value is match, otherwise <see langword="null"/>.
        /// </returns>
        public Task<Ticket> GetLastClosedTicket(uint dsrNo, CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            query.Filter.CloseInfoDailySalesReportNumber.Equal(dsrNo);
            // The highest close number counts as the last ticket of that report. If the report has
            // no closed tickets, the result is null.
            query.Sort.SortDescending("CloseInfo.Number");
            query.Pagination = Pagination.TakeFirst;

            return GetFirstOrDefault(query, cancellationToken);
        }

        private async Task<Ticket> GetFirstOrDefault(TicketQuery query, CancellationToken cancellationToken)
        {
            var result = await Get(query, cancellationToken);

            return System.Linq.Enumerable.FirstOrDefault(result);
        }

        private async Task<IReadOnlyList<Ticket>> Get(TicketQuery query, CancellationToken cancellationToken)
        {
            var result = await tickets.GetAll(query, cancellationToken);

            return result.Items;
        }

        /// <summary>
        /// Restricts every query to closed tickets that were closed on this fiscal.
        /// </summary>
        private TicketQuery CreateQuery()
        {
            var query = new TicketQuery();
            query.Filter = new TicketQueryFilter();
            query.Filter.IsClosed.Value = true;
            query.Filter.CloseInfoFiscalName.Equal(fiscalName);

            return query;
        }
    }
}
