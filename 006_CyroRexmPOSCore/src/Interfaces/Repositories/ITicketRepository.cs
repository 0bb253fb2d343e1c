/*
 * Declares the asynchronous contract for Ticket records, addressed by a string id. Each member
 * returns a Task and takes a cancellation token. Listing and counting accept an optional
 * TicketQuery or TicketQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface ITicketRepository : IQueryableRepository<Ticket>
    {
        Task<Ticket[]> GetAll(CancellationToken token);
        Task<CyroRex.Data.Querying.IQueryResult<Ticket>> GetAll(TicketQuery query, CancellationToken token);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(TicketQueryFilter filter, CancellationToken cancellationToken);
        Task<Ticket> Get(string id, CancellationToken token);
        Task<bool> Exists(string id, CancellationToken token);
        Task<Ticket> Create(Ticket ticket, CancellationToken token);
        /// <summary>
        /// Create and UpdateOrCreate each have an array overload that takes and returns Ticket
        /// arrays. Delete handles one id at a time.
        /// </summary>
        Task<Ticket[]> Create(Ticket[] tickets, CancellationToken token);
        Task<Ticket> UpdateOrCreate(Ticket ticket, CancellationToken token);
        Task<Ticket[]> UpdateOrCreate(Ticket[] tickets, CancellationToken token);
        Task<Ticket> Delete(string id, CancellationToken token);
    }
}
