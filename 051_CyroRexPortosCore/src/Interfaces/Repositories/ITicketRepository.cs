/*
 * Declares asynchronous storage for tickets over IQueryableRepository<Ticket>. It covers listing
 * and counting, whole or through TicketQuery and TicketQueryFilter, lookups by id or external id,
 * single and batch create and update-or-create, and delete by id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface ITicketRepository : IQueryableRepository<Ticket>
    {
        new Task<Ticket[]> GetAll(CancellationToken token);
        Task<IQueryResult<Ticket>> GetAll(TicketQuery query, CancellationToken token);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(TicketQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Get, FindByExternalId and Delete return Ticket?, so callers must handle a null result.
        /// </summary>
        Task<Ticket?> Get(string id, CancellationToken token);
        Task<Ticket?> FindByExternalId(string externalId, CancellationToken token);

        Task<bool> Exists(string id, CancellationToken token);

        new Task<Ticket> Create(Ticket ticket, CancellationToken token);
        Task<Ticket[]> Create(Ticket[] tickets, CancellationToken token);

        Task<Ticket> UpdateOrCreate(Ticket ticket, CancellationToken token);
        Task<Ticket[]> UpdateOrCreate(Ticket[] tickets, CancellationToken token);

        Task<Ticket?> Delete(string id, CancellationToken token);
    }
}
