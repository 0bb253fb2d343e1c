/*
 * Lets the virtual fiscal module query tickets through its own ticket interface. Each query and
 * cancellation token goes unchanged to the wrapped core ticket repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories
{
    internal sealed class TicketRepository : CyroRex.mPOS.Fiscals.Virtual.ITicketRepository
    {
        private readonly ITicketRepository tickets;

        public TicketRepository(ITicketRepository tickets)
        {
            // A null inner repository is rejected at construction.
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
        }

        public Task<IQueryResult<Ticket>> GetAll(CyroRex.mPOS.Core.Models.Queries.TicketQuery query, CancellationToken cancellationToken)
            => this.tickets.GetAll(query, cancellationToken);
    }
}
