/*
 * Asynchronous contract for tickets: lookup by id, a query-based listing, single and batch saves,
 * deletion, closing, and printing a preliminary ticket.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface ITicketManager
    {
        Task<Ticket> GetAsync(string id, CancellationToken token);

        Task<IQueryResult<Ticket>> GetAllAsync(TicketQuery query, CancellationToken cancellationToken);

        Task<Ticket> UpdateOrCreateAsync(Ticket ticket, CancellationToken token);

        /// <summary>
        /// Batch form that takes an array and a TicketsUpdateAction and returns an array of
        /// tickets.
        /// </summary>
        Task<Ticket[]> UpdateOrCreateAsync(Ticket[] tickets, TicketsUpdateAction action, CancellationToken token);

        Task<Ticket> DeleteAsync(string ticketId, CancellationToken token);

        Task<Ticket> CloseAsync(string ticketId, TicketCloseContext context, CancellationToken token);

        /// <summary>
        /// Combines saving and closing in one call, using the same TicketCloseContext that
        /// CloseAsync takes.
        /// </summary>
        Task<Ticket> UpdateOrCreateAndCloseAsync(Ticket ticket, TicketCloseContext context, CancellationToken token);

        /// <summary>
        /// Returns a plain Task, so there is no ticket to read back.
        /// </summary>
        Task PrintPreliminaryTicketAsync(string ticketId, PrintPreliminaryTicketContext context, CancellationToken token);
    }
}
