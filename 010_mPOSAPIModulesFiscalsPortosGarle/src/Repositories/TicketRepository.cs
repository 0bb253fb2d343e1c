/*
 * Finds a closed ticket through the core ticket repository by fiscal name, daily sales report
 * number and ticket number, returning the first match or null when none is found.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.NData.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal class TicketRepository : ITicketRepository
    {
        private readonly CyroRex.mPOS.Core.Interfaces.Repositories.ITicketRepository tickets;

        #region Constructors
        public TicketRepository(CyroRex.mPOS.Core.Interfaces.Repositories.ITicketRepository tickets)
        {
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
        }
        #endregion

        public async Task<Ticket> FindTicketOrDefaultAsync(string fiscalName, uint dsrNumber, uint ticketNumber, CancellationToken cancellationToken)
        {
            // Only the fiscal name is checked; a zero report or ticket number is passed on as an
            // ordinary filter value.
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentException("Invalid fiscal name.", nameof(fiscalName));

            var query = new TicketQuery();
            var filter = query.Filter;
            filter.IsClosed.Value = true;
            filter.CloseInfoFiscalName.Equal(fiscalName);
            filter.CloseInfoDailySalesReportNumber.Equal(dsrNumber);
            filter.CloseInfoNumber.Equal(ticketNumber);

            // If several closed tickets share all three values, the first in the result is
            // returned without error.
            return (await tickets.GetAll(query, cancellationToken).ConfigureAwait(false)).FirstOrDefault();
        }
    }
}
