/*
 * Declares user-scoped access to Ticket records keyed by a string id. Beyond listing, counting and
 * single-record create, upsert and delete, it adds a batch upsert steered by a
 * TicketsUpdateAction. It also closes a ticket with a TicketCloseContext and prints a preliminary
 * ticket. Every member takes the PortosPrincipal first.
 */
using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    public interface ITicketService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.Ticket> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        /// <summary>
        /// Most members here name their token parameter token. The Count overloads use
        /// cancellationToken, which matters only to callers passing it by name.
        /// </summary>
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Ticket[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken token);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.Ticket>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, TicketQuery query, System.Threading.CancellationToken token);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, TicketQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Ticket> Get(PortosPrincipal user, string id, CancellationToken token);
        System.Threading.Tasks.Task<Ticket> Create(PortosPrincipal user, Ticket ticket, CancellationToken token);
        System.Threading.Tasks.Task<Ticket> UpdateOrCreate(PortosPrincipal user, Ticket ticket, CancellationToken token);
        /// <summary>
        /// The batch overload takes a Ticket array and a TicketsUpdateAction. It returns a Ticket
        /// array, where the single-ticket form returns one Ticket.
        /// </summary>
        System.Threading.Tasks.Task<Ticket[]> UpdateOrCreate(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction action, CancellationToken token);
        System.Threading.Tasks.Task<Ticket> Delete(PortosPrincipal user, string ticketId, CancellationToken token);
        /// <summary>
        /// Close returns the Ticket, while PrintPreliminaryTicket returns a bare Task. Both
        /// identify the ticket by string id and take their own context type.
        /// </summary>
        System.Threading.Tasks.Task<Ticket> Close(PortosPrincipal user, string ticketId, TicketCloseContext context, CancellationToken token);
        System.Threading.Tasks.Task PrintPreliminaryTicket(PortosPrincipal user, string ticketId, PrintPreliminaryTicketContext context, CancellationToken token);
    }
}
